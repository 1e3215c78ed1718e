namespace PowerUser.Model.COM
{
    /// <summary>
    /// Holds an object of another process (an Office application or document) for the time it is used.
    /// </summary>
    public class ComWrapper<T>
    {
        public T ComObject { get; }

        public ComWrapper(T comObject)
        {
            ComObject = comObject;
        }
    }
}
