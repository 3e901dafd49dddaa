namespace Gravity.DataBinding
{
    /// <summary>
    /// A bound command; the view executes it only while CanExecute is true.
    /// </summary>
    public interface ICommand
    {
        bool CanExecute();
        void Execute();
    }
}
