/*
 * Describes a source by its title, owning category, usage kind and a string-keyed bag of loosely
 * typed parameters.
 */
using System.Collections.Generic;
using Components.UI.Services.Interfaces.Constants;

namespace Components.UI.Services.Interfaces.Entities
{
    public interface ISource
    {
        string Title { get; }

        ISourceCategory SourceCategory { get; }

        SourceUsage SourceUsage { get; }

        IDictionary<string, object> Params { get; }
	}
}
