namespace PowerUser.Model.Shortcuts
{
    /// <summary>
    /// One keyboard shortcut: what it does and the keys that do it.
    /// </summary>
    public class Shortcut
    {
        public string Title { get; }
        public string Text { get; }

        public Shortcut(string title, string text)
        {
            Title = title;
            Text = text;
        }
    }
}
