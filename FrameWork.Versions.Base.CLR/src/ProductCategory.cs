using System;

namespace FrameWork.Versions.Base.CLR
{
    /// <summary>
    /// Text attached to an enum member; ProductPaths uses a ProductCategory member's text as the
    /// product's folder name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Desc_Attr : Attribute
    {
        public Desc_Attr(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>
    /// Kind of product a registration belongs to; the member's Desc_Attr text names its folder,
    /// members without one use their own name.
    /// </summary>
    public enum ProductCategory
    {
        Unknown,
        [Desc_Attr("TriCaster")]
        TriCaster,
        [Desc_Attr("TriCaster")]
        VMC,
        TVS,
        BEAM,
        Webcast,
        Wowza,
        [Desc_Attr("Virtual Set Editor")]
        Creative,
        Production_Arsenal,
        Software_Only,
        USB_Dongle,
        Windows_Legacy,
        External_Device,
        PC_LS,
        PC_LS_SW,
        PC_LS_WS_SW,
        PC_X,
        PC_VNCC,
        PC_VMC,
        PC_COMPOSER,
    }
}
