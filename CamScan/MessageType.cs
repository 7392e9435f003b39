namespace VelraDex
{
    /// <summary>
    /// Kind of a capture tooltip; Information is the value 2 the int overload takes.
    /// </summary>
    public enum MessageType
    {
        Information = 2
    }
}
