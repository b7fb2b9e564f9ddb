/// <summary>
/// Selects between two interaction modes, virtual wand (0) and desktop (1).
/// </summary>
public enum SVInteractionType
{
    VirtualWand = 0,
    Desktop = 1
}
