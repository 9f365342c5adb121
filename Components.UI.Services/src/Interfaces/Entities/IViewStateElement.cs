/*
 * Defines a node of a hierarchical view-state store that holds a string value and named
 * attributes, read and written as typed objects. It offers children by name, loading and dirty
 * flags, and mapping of a component's members into the node.
 */
using System;

namespace Components.UI.Services.Interfaces.Entities
{
    public interface IViewStateElement
    {
        bool IsLoading { get; set; }
        bool IsDirty { get; }
        string Value { get; set; }
        /// <summary>
        /// The create flag asks for a missing child to be made.
        /// </summary>
        IViewStateElement GetChild(string name, bool create);
        string this[string attribute] { get; set; }
        void SetValue(object value);
        object GetValue(Type valueType);
        T GetValue<T>();
        void SetAttribute(string attribute, object value);
        object GetAttribute(string attribute, Type valueType);
        T GetAttribute<T>(string attribute);

        void PropertyChanged(string properyName);
        void AddObject(object component, bool mapUnmarkedMembers, params string[] membersName);
        void AddObject(string prefix, object component, bool mapUnmarkedMembers, params string[] membersName);
        void Clear();
        void ClearChildren();
        void ClearAttributes();
        void Delete();
    }
}
