/// <summary>
/// How much of one element is attached; reactions lower it in place.
/// </summary>
public class ElementAttachmentData
{
    public float amount;
}
