/*
 * Declares a service that adds a media file to plugins chosen by Guid, with an optional title,
 * comment and nullable in and out points, and lists the available plugins.
 */
using Components.UI.Services.Interfaces.Entities;
using System;
using System.Collections.Generic;

namespace Components.UI.Services.Interfaces.Services
{
	public interface ISocialMediaService<TImage>
	{
		void AddMedia(string filePath, params Guid[] pluginIds);
		void AddMedia(string filePath, double? inPoint, double? outPoint, params Guid[] pluginIds);

		void AddMedia(string filePath, string title, params Guid[] pluginIds);
		void AddMedia(string filePath, string title, double? inPoint, double? outPoint, params Guid[] pluginIds);

		void AddMedia(string filePath, string title, string comment, params Guid[] pluginIds);
		void AddMedia(string filePath, string title, string comment, double? inPoint, double? outPoint, params Guid[] pluginIds);

		/// <summary>
		/// Plugins use the same image type parameter as the service.
		/// </summary>
		IEnumerable<ISocialMediaPlugin<TImage>> Plugins { get;  }
	}
}
