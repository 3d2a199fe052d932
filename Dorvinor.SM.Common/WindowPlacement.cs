using System.Drawing;

/// <summary>
/// WindowPlacement - Structure to abstract Size/Position information from WINDOWPLACEMENT
/// in other parts of the product.
/// </summary>
public struct WindowPlacement
{
    /// <summary>
    /// Rectangle stores width and height, while WINDOWPLACEMENT stores right and bottom, so
    /// conversion must translate them.
    /// </summary>
    public int length;
    public int flags;
    public int showCmd;

    public Point minPosition;
    public Point maxPosition;
    public Rectangle normalPosition;
}
