namespace MeldaRo.Gui.Interfaces
{
    /// <summary>
    /// An item whose tag name can clash with another one's: the tag name check sets the flag and the message that the
    /// tag name box shows.
    /// </summary>
    public interface ITagNameError
    {
        bool TagNameHasError { get; set; }

        string TagNameErrorMessage { get; set; }
    }
}
