using System.Collections.Generic;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Entities
{
    /// <summary>
    /// A named source of the connections service that is no switcher column (an output, an
    /// output delegate), listed under its category.
    /// </summary>
    public class Source : ISource
    {
        private readonly Dictionary<string, object> _params = new Dictionary<string, object>();

        public Source(string title, ISourceCategory category, SourceUsage usage)
        {
            Title = title;
            SourceCategory = category;
            SourceUsage = usage;
        }

        public string Title { get; private set; }

        public ISourceCategory SourceCategory { get; private set; }

        public SourceUsage SourceUsage { get; private set; }

        public IDictionary<string, object> Params
        {
            get { return _params; }
        }
    }

    /// <summary>
    /// A titled group of sources (and sub categories) of the connections service.
    /// </summary>
    public class SourceCategory : ISourceCategory
    {
        public SourceCategory(string title)
        {
            Title = title;
            Categories = new ISourceCategory[0];
            Sources = new ISource[0];
        }

        public string Title { get; private set; }

        public ISourceCategory[] Categories { get; set; }

        public ISource[] Sources { get; set; }

        public object Tag { get; set; }
    }
}
