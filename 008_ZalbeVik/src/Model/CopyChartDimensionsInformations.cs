using PowerUser.Model.Charts;

namespace ZalbeVik.Model
{
  /// <summary>
  /// Copy given chart dimensions in this variable
  /// </summary>
  internal class CopyChartDimensionsInformations
  {
    #region Singleton pattern
    /// <summary>
    /// Instance var for singleton pattern
    /// </summary>
    private static volatile CopyChartDimensionsInformations _instance;
    /// <summary>
    /// Lock object for the double-checked creation in Instance; _instance is volatile so a
    /// half-built object is never seen by another thread.
    /// </summary>
    private static readonly object Lock = new object();

    private CopyChartDimensionsInformations() { }

    /// <summary>
    /// Created lazily on first access; only one instance exists until SetNewInstance replaces it.
    /// </summary>
    public static CopyChartDimensionsInformations Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (Lock)
          {
            if (_instance == null)
              _instance = new CopyChartDimensionsInformations();
          } 
        }

        return _instance;
      }
    }

    /// <summary>
    /// Set a new reference of class variable
    /// </summary>
    public static void SetNewInstance()
    {
      // Replaces the instance without the lock, discarding all copied dimensions and resetting
      // CanPaste to false.
      _instance = new CopyChartDimensionsInformations();
    }
    #endregion

    /// <summary>
    /// Chart dimensions
    /// </summary>
    internal double GraphHeight { get; set; }
    /// <summary>
    /// Outer chart size, in the same units as the source chart's dimensions.
    /// </summary>
    internal double GraphWidth { get; set; }

    internal double PlotAreaTop { get; set; }
    internal double PlotAreaLeft { get; set; }
    internal double PlotAreaHeight { get; set; }
    internal double PlotAreaWidth { get; set; }


    /// <summary>
    /// Internals (take in count border)
    /// </summary>
    internal double PlotAreaInsideHeight { get; set; }
    /// <summary>
    /// Plot area measured inside its border, kept apart from the outer plot area values.
    /// </summary>
    internal double PlotAreaInsideWidth { get; set; }

    internal double PlotAreaInsideTop { get; set; }
    internal double PlotAreaInsideLeft { get; set; }

    /// <summary>
    /// A simple bool for paste in method comparison
    /// </summary>
    internal bool CanPaste { get; set; }
  }
}
