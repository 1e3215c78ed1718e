namespace PowerUser.Model.Helpers
{
    /// <summary>
    /// The settings of the framework, shared by every add-in.
    /// </summary>
    public class UserSettingsManagerPu : UserSettingsManager
    {
        public static UserSettingsManagerPu Instance { get; } = new UserSettingsManagerPu();

        /// <summary>
        /// A PuCommon LogType name.
        /// </summary>
        public string LogLevelType
        {
            get => GetValue(nameof(LogLevelType), "ERROR");
            set => SetValue(nameof(LogLevelType), value);
        }

        public bool GreyOutFeaturesWhenNoActiveDocument
        {
            get => GetValue(nameof(GreyOutFeaturesWhenNoActiveDocument), false);
            set => SetValue(nameof(GreyOutFeaturesWhenNoActiveDocument), value);
        }
    }
}
