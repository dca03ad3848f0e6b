// Stand-in for outside global components (joystick, sliced image, trail, demo mover): values only.
using UnityEngine;
using UnityEngine.UI;

public class FloatingJoystick : MonoBehaviour
{
}

public class SlicedFilledImage : MaskableGraphic
{
    public float fillAmount { get; set; } = 1;
}

public class Trail2D : MonoBehaviour
{
}

public class CFX_Demo_Translate : MonoBehaviour
{
}
