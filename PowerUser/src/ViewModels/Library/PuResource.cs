using System.Collections.Generic;

namespace PowerUser.ViewModels.Library
{
    /// <summary>
    /// One item of a library extension, as its properties resource describes it.
    /// </summary>
    public class PuResource
    {
        public string Id { get; set; }

        public List<PuTagCategory> TagCategories { get; set; } = new List<PuTagCategory>();
    }

    public class PuTagCategory
    {
        public string Name { get; set; }
    }
}
