using Prosper.Board;

namespace Assets.Code.Components.Interface
{
    /// <summary>
    /// A tooltip a HexAnchor holds over a board cell and sets up for that cell.
    /// </summary>
    public interface IHexAnchoredToolTip
    {
        void Setup(Cell cell);
    }
}
