namespace MeldaRo.Tools
{
    /// <summary>A list of tree items that keeps the number of visible leaves below it.</summary>
    public interface ICountableList<T> : ICollectionChanged<T>
    {
        int TotalCount { get; set; }
    }
}
