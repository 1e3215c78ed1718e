using PuCommon.Model.Helpers;

namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// The Office application the add-in was started in, set once by the add-in's start.
    /// </summary>
    public class OfficeGlobals
    {
        public static OfficeGlobals Instance { get; } = new OfficeGlobals();

        public PuOfficeApplication PuOfficeApplication { get; set; }

        public ColorHelper ColorHelper => PuOfficeApplication.ColorHelper;
    }
}
