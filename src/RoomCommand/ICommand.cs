namespace RoomCommand
{
    /// <summary>
    /// Marks the commands a room script decodes to (Decoder).
    /// </summary>
    public interface ICommand
    {
    }
}
