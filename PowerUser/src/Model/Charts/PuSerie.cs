using System;

namespace PowerUser.Model.Charts
{
    /// <summary>
    /// A series (or category) of a chart: its name, its value and its share of the whole. Stored as
    /// JSON in the alternative text of the shapes that draw it; the Id ties those shapes together.
    /// </summary>
    public class PuSerie
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Name { get; set; }
        public double Value { get; set; }
        public double Percentage { get; set; }

        public PuSerie()
        {
        }

        public PuSerie(string name, double value, double percentage)
        {
            Name = name;
            Value = value;
            Percentage = percentage;
        }
    }

    public class PuCategory : PuSerie
    {
        public bool IsTotal { get; set; }

        public PuCategory()
        {
        }

        public PuCategory(string name, double value, double percentage) : base(name, value, percentage)
        {
        }
    }

    /// <summary>
    /// A data cell of a chart: its row series, its column series (or category) and the cell's own value.
    /// </summary>
    public class PuSeries
    {
        public PuSerie Serie1 { get; set; }
        public PuSerie Serie2 { get; set; }
        public PuCategory Category { get; set; }
        public PuSerie DataSerie { get; set; }

        public PuSeries()
        {
        }

        public PuSeries(PuSerie serie1, PuSerie serie2)
        {
            Serie1 = serie1;
            Serie2 = serie2;
        }

        public PuSeries(PuSerie serie1, PuCategory category)
        {
            Serie1 = serie1;
            Category = category;
        }
    }
}
