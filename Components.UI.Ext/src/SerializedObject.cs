namespace Components.UI.Ext
{
    /// <summary>
    /// One saved source selection: which source (by name, and file path for media) an input or
    /// output of a model type uses. A value type, so lists hand out copies and compare by value.
    /// </summary>
    public struct SerializedObject
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
        public string FormatName { get; set; }
        public InputSourceType SrcType { get; set; }
        public ExternalInputSourceController.ExtInModelType ModelType { get; set; }
        public int MappingIndex { get; set; }
    }
}
