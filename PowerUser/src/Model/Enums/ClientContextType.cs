namespace PowerUser.Model.Enums
{
    /// <summary>
    /// The program that asks the licence service.
    /// </summary>
    public enum ClientContextType
    {
        Activator,
        AddIn
    }
}
