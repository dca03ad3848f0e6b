/*
 * Component that also runs in edit mode and destroys itself immediately in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Trail2D))]
[ExecuteInEditMode]
public class Trail2DEditor : MonoBehaviour
{

    public bool preview;

    bool previousPreview = false;
    Trail2D trail2D;

    void Start()
    {
        DestroyImmediate(this);
    }
}
