namespace MeldaRo.Tools
{
    public interface IVisitor
    {
        void UpdateFilter();
    }
}
