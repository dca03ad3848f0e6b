/// <summary>
/// The elements attachments and reactions work with, including a Freeze kind.
/// </summary>
public enum ElementType
{
    Pyro,
    Hydro,
    Cryo,
    Electro,
    Anemo,
    Geo,
    Dendro,
    Freeze
}
