/*
 * Drop allowed or refused; numbered from 1, so default zero matches neither.
 */
namespace NsDragAndDrop
{
    public enum DropState
    {
        CanDrop = 1,
        CannotDrop = 2
    }
}
