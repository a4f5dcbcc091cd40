namespace norreria.Logic
{
    /// <summary>
    /// Implemented by tab content that reacts to its tab becoming active.
    /// </summary>
    public interface ITabItem
    {
        //will be called when user switch to the tab
        void tabActivated();
    }
}
