/*
 * Loads switcher input settings into this SimulatedInputData from an XML element, a deserialized
 * SourceABCD or Position object, or another SimulatedInputData, by reading each value and passing
 * it to the matching Set...ByIndex method. It also holds small accessors for the A to D sources,
 * T-bar values and DSK transition flags. CopySimulatedInputData handles a whole XML block: it
 * wraps its writes in BeginChanges and FinishChanges and hands each source_a..source_d position
 * and each overlay to the per-item copy methods. In the copy paths, sources A to D are indexes 1
 * to 4, and DSK indexes are one-based, derived from an overlay's zero-based z_order_position.
 * T-bar getters read DynSimInp, where DSK n maps to overlay[n-1].
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Components.UI.Switcher.SimulatedInputNS;
using Components.UI.Switcher.Entities;
using Components.UI.Controls;


using System.Xml.Serialization;

namespace Components.UI.Switcher
{
    public partial class SimulatedInputData
    {
        #region Copy Data

        /// <summary>
        /// Copies a whole input XML block. With IgnoreCertainData set, source names and effects are
        /// left untouched: the background effect, main and preview sources, the source attributes
        /// of source_a..source_d, and each overlay's source and effect. default_effect, preload,
        /// positions and T-bar data are still copied.
        /// </summary>
        private void CopySimulatedInputData(XElement xeSimInpSource, bool IgnoreCertainData = false)
        {
            // Opens a change batch that FinishChanges closes at the end. There is no try/finally,
            // so a cast that throws below leaves the method before FinishChanges runs.
            BeginChanges();

            //Background Effect and Default Effect
            if(!IgnoreCertainData && xeSimInpSource.Attribute("effect") != null)
            {   
                SetBCKDEffect( xeSimInpSource.Attribute("effect").Value );
            }
            // default_effect is copied even when IgnoreCertainData is set, and so is preload
            // below.
            if (xeSimInpSource.Attribute("default_effect") != null)
            {
                SetBCKDDefaultEffect( xeSimInpSource.Attribute("default_effect").Value );
            }

            if( xeSimInpSource.Attribute("preload") != null )
            {
                // The bool cast parses the text by XmlConvert rules and throws FormatException on
                // text it cannot read.
                SetPreLoad((bool)xeSimInpSource.Attribute("preload"));
            }

            if(!IgnoreCertainData && xeSimInpSource.Attribute("main_source") != null)
            {   
                // Both main_source and source_a's source attribute write SourceASource. source_a
                // is read later, so its value wins when both are present.
                SourceASource = xeSimInpSource.Attribute("main_source").Value;
            }
            if(!IgnoreCertainData && xeSimInpSource.Attribute("preview_source") != null)
            {   
                // As with source A, a later source_b source attribute overrides preview_source.
                SourceBSource = xeSimInpSource.Attribute("preview_source").Value;
            }

            if(xeSimInpSource.Element("source_a") != null && xeSimInpSource.Element("source_a").Attribute("source") != null)
            {
                // Source A is index 1 for the position setters, and B to D follow as 2 to 4.
                const int sourceABCDIndex = 1;

                if(!IgnoreCertainData)
                {
                    SourceASource = xeSimInpSource.Element("source_a").Attribute("source").Value;
                }
                // The position is copied even with IgnoreCertainData set, and the callee ignores a
                // missing position element. A source_a element without a source attribute skips
                // the whole block, position included.
                CopySourceABCDPositionData(xeSimInpSource.Element("source_a").Element("position"), sourceABCDIndex);
            }

            if(xeSimInpSource.Element("source_b") != null && xeSimInpSource.Element("source_b").Attribute("source") != null)
            {
                const int sourceABCDIndex = 2;

                if(!IgnoreCertainData)
                {
                    SourceBSource = xeSimInpSource.Element("source_b").Attribute("source").Value;
                }
                CopySourceABCDPositionData(xeSimInpSource.Element("source_b").Element("position"), sourceABCDIndex);
            }

            if(xeSimInpSource.Element("source_c") != null && xeSimInpSource.Element("source_c").Attribute("source") != null)
            {
                const int sourceABCDIndex = 3;

                if( !IgnoreCertainData)
                {
                    SourceCSource = xeSimInpSource.Element("source_c").Attribute("source").Value;
                }
                CopySourceABCDPositionData(xeSimInpSource.Element("source_c").Element("position"), sourceABCDIndex);
            }

            if(xeSimInpSource.Element("source_d") != null && xeSimInpSource.Element("source_d").Attribute("source") != null)
            {
                const int sourceABCDIndex = 4;

                if(!IgnoreCertainData)
                {
                    SourceDSource = xeSimInpSource.Element("source_d").Attribute("source").Value;
                }
                CopySourceABCDPositionData(xeSimInpSource.Element("source_d").Element("position"), sourceABCDIndex);
            }

            // Each overlay addresses DSK z_order_position + 1, so z_order_position 0 goes to DSK
            // 1. The position copy at the end of the lambda always casts z_order_position, so an
            // overlay without it throws even when IgnoreCertainData skips the source and effect.
            xeSimInpSource.Elements("overlay").ForEach<XElement>(xeOverlay =>
                                                                    {
                                                                        if( !IgnoreCertainData && xeOverlay.Attribute("source") != null)
                                                                        {
                                                                            // The one-based DSK index is computed again at each
                                                                            // use from the same attribute.
                                                                            SetDSKSourceByIndex ((int)xeOverlay.Attribute("z_order_position") + 1, xeOverlay.Attribute("source").Value);
                                                                        }

                                                                        //Effect for Overlay
                                                                        if(!IgnoreCertainData && xeOverlay.Attribute("effect") != null)
                                                                        {
                                                                            SetDSKEffectByIndex ((int)xeOverlay.Attribute("z_order_position") + 1, xeOverlay.Attribute("effect").Value);
                                                                        }

                                                                        //TBar in overlay
                                                                        if(xeOverlay.Element("tbar") != null)
                                                                        {
                                                                            var xeOverlayTBar = xeOverlay.Element("tbar");

                                                                            CopyDskTBarData((int)xeOverlay.Attribute("z_order_position") + 1, xeOverlayTBar);
                                                                        }                                                                

                                                                        // CopyDskPositionData ignores an index above
                                                                        // iDSKCount. The source, effect and T-bar writes
                                                                        // above make no such check in this method.
                                                                        CopyDskPositionData( xeOverlay.Element("position"),
                                                                                             (int)xeOverlay.Attribute("z_order_position") + 1);
                                                                    });

            // Each T-bar attribute is optional and is copied only when present, so absent ones
            // keep their current values.
            if (xeSimInpSource.Element("tbar") != null)
            {
                if(xeSimInpSource.Element("tbar").Attribute("position") != null)
                {
                    // A comma-separated position keeps its full text in BKGDTBarPositionStr, while
                    // a single value is parsed into BKGDTBarPositionDbl. For example, "0.2,0.8"
                    // goes to the string property and "0.5" goes to the double.
                    if(xeSimInpSource.Element("tbar").Attribute("position").Value.Contains(','))
                    {
                        BKGDTBarPositionStr = xeSimInpSource.Element("tbar").Attribute("position").Value;
                    }
                    else
                    {
                        // The nullable double cast parses with XmlConvert invariant rules and
                        // throws FormatException on text it cannot read.
                        BKGDTBarPositionDbl = (double?)xeSimInpSource.Element("tbar").Attribute("position");
                    }
                }

                if (xeSimInpSource.Element("tbar").Attribute("speed") != null)
                {
                    // Speed follows the same rule: a comma list is stored as text, and a single
                    // value is stored as a number.
                    if(xeSimInpSource.Element("tbar").Attribute("speed").Value.Contains(','))
                    {
                        BKGDTBarSpeedStr = xeSimInpSource.Element("tbar").Attribute("speed").Value;
                    }
                    else
                    {
                        BKGDTBarSpeedDbl = (double?)xeSimInpSource.Element("tbar").Attribute("speed");
                    }
                }
                
                if(xeSimInpSource.Element("tbar").Attribute("reverse") != null)
                {
                    BKGDTBarReverse = (bool)xeSimInpSource.Element("tbar").Attribute("reverse");
                }

                if(xeSimInpSource.Element("tbar").Attribute("barrier") != null)
                {
                    // barrier and smooth are kept as raw text with no parsing, so a comma list is
                    // stored unchanged.
                    BKGDTBarBarrierStr = (string)xeSimInpSource.Element("tbar").Attribute("barrier");
                }

                if(xeSimInpSource.Element("tbar").Attribute("smooth") != null)
                {
                    BKGDTBarSmoothStr = (string)xeSimInpSource.Element("tbar").Attribute("smooth");
                }

                if(xeSimInpSource.Element("tbar").Attribute("swap_at_end") != null)
                {
                    BKGDTBarSwapAtEnd = (bool)xeSimInpSource.Element("tbar").Attribute("swap_at_end");
                }

                if(xeSimInpSource.Element("tbar").Attribute("auto_dirn") != null)
                {
                    BKGDTBarAutoDirn = (bool)xeSimInpSource.Element("tbar").Attribute("auto_dirn");
                }
            }

            // Closes the batch opened by BeginChanges, after all source, overlay and T-bar writes.
            FinishChanges();
        }

        /// <summary>
        /// Copies an overlay's T-bar attributes into DSK DskIndex. Each attribute is optional, but
        /// one that is present must be a single number, because the double cast throws
        /// FormatException otherwise. Unlike the background T-bar, a comma list such as "0.2,0.8"
        /// is not accepted here.
        /// </summary>
        private void CopyDskTBarData(int DskIndex, XElement xeOverlayTBar )
        {
           
            if(xeOverlayTBar.Attribute("position") != null)
            {
                SetDSKTBarPositionByIndex(DskIndex, (double)xeOverlayTBar.Attribute("position"));
            }

            if (xeOverlayTBar.Attribute("speed") != null)
            {
                SetDSKTBarSpeedByIndex(DskIndex, (double)xeOverlayTBar.Attribute("speed"));
            }
          
            if(xeOverlayTBar.Attribute("barrier") != null)
            {
                SetDskTBarBarrier       (DskIndex,
                (double)xeOverlayTBar.Attribute("barrier")
                );
            }

            if(xeOverlayTBar.Attribute("smooth") != null)
            {
                SetDskTBarSmooth        (DskIndex,
                (double)xeOverlayTBar.Attribute("smooth"));
            }
        }

        /// <summary>
        /// Copies a deserialized SourceABCD's position into source sourceABCDIndex (1 to 4). Values
        /// pass through as stored, with no scaling of crop values. Tracking is switched on with
        /// position.track_from whatever that value is. A null SrcABCD changes nothing.
        /// </summary>
        internal void CopySourceABCDPositionData(int sourceABCDIndex, SourceABCD SrcABCD, bool IgnoreBorder = false, bool IsLoadingCompBin = false )
        {
            if(SrcABCD != null)
            {
                var scale_x = SrcABCD.position.scale_x;
                var scale_y = SrcABCD.position.scale_y;

                SetSourceABCDScaleByIndex(sourceABCDIndex,
                                         scale_x,
                                         scale_y);

                var offset_x = SrcABCD.position.offset_x;
                var offset_y = SrcABCD.position.offset_y;

                SetSourceABCDPositionByIndex(sourceABCDIndex, offset_x, offset_y);

                var crop_left = SrcABCD.position.crop_left;
                var crop_right = SrcABCD.position.crop_right;
                var crop_top = SrcABCD.position.crop_top;
                var crop_bottom = SrcABCD.position.crop_bottom;
                var crop_smooth_horizontal = SrcABCD.position.crop_smooth_horizontal;

                var crop_smooth_vertical = SrcABCD.position.crop_smooth_vertical;

                // The setter takes crop in top, left, bottom, right order, followed by horizontal
                // smoothing.
                SetSourceABCDCropByIndex  (sourceABCDIndex,
                                          crop_top,
                                          crop_left,
                                          crop_bottom,
                                          crop_right,
                                          crop_smooth_horizontal);

                var rotation_x = SrcABCD.position.rotation_x;
                var rotation_y = SrcABCD.position.rotation_y;
                var rotation_z = SrcABCD.position.rotation_z;

                SetSourceABCDRotationByIndex(   sourceABCDIndex,
                                                rotation_x,
                                                rotation_y,
                                                rotation_z);
                // With IgnoreBorder set, the source keeps its current border.
                if(!IgnoreBorder)
                {
                    var border_name = SrcABCD.position.border_name;
                    SetSourceABCDBorderByIndex( sourceABCDIndex,
                                                border_name);
                }

                {
                    var smooth = SrcABCD.position.smooth;
                    SetSourceABCDAnimPosSmoothnessByIndex(sourceABCDIndex, smooth);
                }

                {
                    var speed = SrcABCD.position.speed;
                    SetSourceABCDAnimPosSpeedByIndex(sourceABCDIndex, speed);
                }

                {
                    var track_from = SrcABCD.position.track_from;
                    // The XML overload, by contrast, disables tracking when track_from is absent.
                    SetTrackingSourceForSourceABCDByIndex(sourceABCDIndex, true, track_from);
                }
            }
        }

        /// <summary>
        /// Copies a position XML element into source sourceABCDIndex (1 to 4). The scale, offset,
        /// crop and rotation attributes are required, and each double cast throws if one is missing
        /// or cannot be read. smooth, speed and track_from are optional and fall back to -1.0,
        /// 1000.0 and disabled tracking with index -1. A null element changes nothing.
        /// </summary>
        internal void CopySourceABCDPositionData(XElement xeSourceABCDPositioning, int sourceABCDIndex, bool IgnoreBorder = false )
        {
            if (xeSourceABCDPositioning != null)
            {
                // The explicit double cast throws ArgumentNullException when the attribute is
                // absent.
                var scale_x = (double)xeSourceABCDPositioning.Attribute("scale_x");
                var scale_y = (double)xeSourceABCDPositioning.Attribute("scale_y");

                SetSourceABCDScaleByIndex(sourceABCDIndex,
                                         scale_x,
                                         scale_y);

                var offset_x = (double)xeSourceABCDPositioning.Attribute("offset_x");
                var offset_y = (double)xeSourceABCDPositioning.Attribute("offset_y");

                SetSourceABCDPositionByIndex(sourceABCDIndex, offset_x, offset_y);

                // Crop fractions are scaled to percent before the setter, so a crop_left of 0.25
                // becomes 25. crop_smooth_horizontal is scaled the same way.
                var crop_left = 100 * (double)xeSourceABCDPositioning.Attribute ("crop_left");
                var crop_right = 100 * (double)xeSourceABCDPositioning.Attribute("crop_right");
                var crop_top = 100 * (double)xeSourceABCDPositioning.Attribute("crop_top");
                var crop_bottom = 100 * (double)xeSourceABCDPositioning.Attribute("crop_bottom");
                var crop_smooth_horizontal = 100 * (double)xeSourceABCDPositioning.Attribute("crop_smooth_horizontal");

                var crop_smooth_vertical = (double)xeSourceABCDPositioning.Attribute("crop_smooth_vertical");

                SetSourceABCDCropByIndex(   sourceABCDIndex,
                                            crop_top,
                                            crop_left,
                                            crop_bottom,
                                            crop_right,
                                            crop_smooth_horizontal); 

                var rotation_x = (double)xeSourceABCDPositioning.Attribute("rotation_x");
                var rotation_y = (double)xeSourceABCDPositioning.Attribute("rotation_y");
                var rotation_z = (double)xeSourceABCDPositioning.Attribute("rotation_z");

                SetSourceABCDRotationByIndex(   sourceABCDIndex,
                                                rotation_x,
                                                rotation_y,
                                                rotation_z);
                if(!IgnoreBorder)
                {
                    // When border_name is absent, the string cast yields null, and that null is
                    // passed on as the border.
                    var border_name = (string)xeSourceABCDPositioning.Attribute("border_name");

                    SetSourceABCDBorderByIndex(sourceABCDIndex,
                                               border_name);
                }

                if(xeSourceABCDPositioning.IsXAttributeExistAndNotNull("smooth"))
                {
                    var smooth = (double)xeSourceABCDPositioning.Attribute("smooth");
                    SetSourceABCDAnimPosSmoothnessByIndex(sourceABCDIndex, smooth);
                }
                else
                {
                    // When smooth is absent or reported null, -1.0 is written as the smoothness.
                    SetSourceABCDAnimPosSmoothnessByIndex(sourceABCDIndex, -1.0);
                }

                if(xeSourceABCDPositioning.IsXAttributeExistAndNotNull("speed"))
                {
                    var speed = (double)xeSourceABCDPositioning.Attribute("speed");
                    SetSourceABCDAnimPosSpeedByIndex(sourceABCDIndex, speed);
                }
                else
                {
                    // When speed is absent, 1000.0 is written as the animation speed.
                    SetSourceABCDAnimPosSpeedByIndex(sourceABCDIndex, 1000.0);
                }

                if(xeSourceABCDPositioning.IsXAttributeExistAndNotNull("track_from"))
                {
                    var track_from = (int)xeSourceABCDPositioning.Attribute("track_from");

                    SetTrackingSourceForSourceABCDByIndex(sourceABCDIndex, true, track_from);
                }
                else
                {
                    // Without track_from, tracking is switched off and the tracked source index is
                    // set to -1.
                    SetTrackingSourceForSourceABCDByIndex(sourceABCDIndex, false, -1);
                }

            }
        }

        /// <summary>
        /// Copies a deserialized Position into DSK DskIndex. Crop values are scaled by 100, as in
        /// the XML overload. layer_priority is folded towards zero when it lies in 90..110 or
        /// -110..-90. A null Position changes nothing.
        /// </summary>
        internal void CopyDskPositionData(int DskIndex, Position eoDskPosition, bool IgnoreBorder = false, bool IsLoadingCompBin = false )
        {
            if(eoDskPosition != null)
            {
                var scale_x = (double)eoDskPosition.scale_x;
                var scale_y = (double)eoDskPosition.scale_y;

                SetDskScaleByIndex ( DskIndex, scale_x, scale_y);

                var offset_x = (double)eoDskPosition.offset_x;
                var offset_y = (double)eoDskPosition.offset_y;

                SetDskPositionByIndex(DskIndex, offset_x, offset_y);

                var crop_left = 100 * (double)eoDskPosition.crop_left;
                var crop_right = 100 * (double)eoDskPosition.crop_right;
                var crop_top = 100 * (double)eoDskPosition.crop_top;
                var crop_bottom = 100 * (double)eoDskPosition.crop_bottom;
                var crop_smooth_horizontal = 100 * (double)eoDskPosition.crop_smooth_horizontal;

                var crop_smooth_vertical = (double)eoDskPosition.crop_smooth_vertical;

                SetDskCropXYZByIndex(   DskIndex,
                                        crop_top,
                                        crop_left,
                                        crop_bottom,
                                        crop_right,
                                        crop_smooth_horizontal);

                var rotation_x = (double)eoDskPosition.rotation_x;
                var rotation_y = (double)eoDskPosition.rotation_y;
                var rotation_z = (double)eoDskPosition.rotation_z;

                SetDskRotationByIndex   (DskIndex,
                                        rotation_x,
                                        rotation_y,
                                        rotation_z);
                // The border is skipped only when IgnoreBorder and IsLoadingCompBin are both true;
                // either flag alone still copies it.
                if(!IgnoreBorder || !IsLoadingCompBin)
                {
                    var border_name = (string)eoDskPosition.border_name;

                    SetDskBorderByIndex(DskIndex,
                                        border_name);
                }

                {
                    var smooth = (double)eoDskPosition.smooth;
                    SetDSKAnimPosSmoothnessByIndex(DskIndex, smooth);
                }

                {
                    var speed = (double)eoDskPosition.speed;
                    SetDSKAnimPosSpeedByIndex(DskIndex, speed);
                }

                // With IsLoadingCompBin set, the tracking source, ME-position tracking and
                // parallax keep their current values.
                if (!IsLoadingCompBin)
                {
                    var track_from = (int)eoDskPosition.track_from;

                    SetDskTrackingSourceByIndex(DskIndex, true, track_from);

                    var track_me_position_enabled = (bool)eoDskPosition.track_me_position_enabled;

                    SetDskTrackMEPosEnableByIndex(DskIndex, track_me_position_enabled);

                    var track_me_position_parallax = (double)eoDskPosition.track_me_position_parallax;

                    SetDskTrackMEPosParallaxByIndex(DskIndex, track_me_position_parallax);
                }

                // Priorities near ±100 fold onto a small signed range: 105 becomes 5, 95 becomes
                // -5, -95 becomes 5 and -105 becomes -5. Values outside both bands, such as 3 or
                // -50, are stored unchanged.
                var temp = eoDskPosition.layer_priority;
                if(temp >= 90 && temp <= 110)
                {
                    temp -= 100;
                }
                else if (temp >= -110 && temp <= -90)
                {
                    temp += 100;
                }
                else if(temp <  -10)
                {
                    //DebugAssert
                }
                SetDskLayerPriorityByIndex(DskIndex, temp);
            }
        }

        /// <summary>
        /// Copies DSK DskIndex's position settings from another SimulatedInputData into the same
        /// index here, through its Get...ByIndex methods. The border and tracking rules match the
        /// Position overload, but layer priority is copied as it is, with no folding. A null source
        /// changes nothing.
        /// </summary>
        internal void CopyDskPositionData(SimulatedInputData siminpdatSrc, int DskIndex, bool IgnoreBorder = false, bool IsLoadingCompBin = false )
        {
            if(siminpdatSrc != null)
            {
                double scale_x = 0, scale_y = 0;

                // The out values overwrite the zero initializers, which only give the locals a
                // value before the call.
                siminpdatSrc.GetDskScaleByIndex(DskIndex, out scale_x, out scale_y);

                SetDskScaleByIndex(DskIndex, scale_x, scale_y);

                double offset_x = 0, offset_y = 0;

                siminpdatSrc.GetDskPositionByIndex(DskIndex, out offset_x, out offset_y);

                SetDskPositionByIndex(DskIndex, offset_x, offset_y);

                double crop_left = 0, crop_right = 0, crop_top = 0, crop_bottom = 0, crop_smooth_horizontal = 0;
                double crop_smooth_vertical = 0;

                siminpdatSrc.GetCropXYZForDSKsByIndex(DskIndex,
                                                    out crop_top,
                                                    out crop_left,
                                                    out crop_bottom,
                                                    out crop_right,
                                                    out crop_smooth_horizontal);

                // Crop values from the getter are treated as fractions and scaled by 100, so a
                // stored crop_top of 0.3 is written as 30.
                SetDskCropXYZByIndex(DskIndex, 100 * crop_top, 100 * crop_left, 100 * crop_bottom, 100 * crop_right, 100 * crop_smooth_horizontal);

                double rotation_x = 0, rotation_y = 0, rotation_z = 0;

                siminpdatSrc.GetDskRotationByIndex(DskIndex, out rotation_x, out rotation_y, out rotation_z);

                SetDskRotationByIndex(DskIndex,  rotation_x, rotation_y, rotation_z);

                string border_name = string.Empty;

                if(!IgnoreBorder || !IsLoadingCompBin)
                {
                    // border_name keeps string.Empty only if the getter leaves it so; the getter's
                    // value is written as it is returned.
                    siminpdatSrc.GetDskBorderByIndex(DskIndex, out border_name);

                    SetDskBorderByIndex(DskIndex, border_name);
                }

                var smooth = 0.0;

                siminpdatSrc.GetDSKAnimPosSmoothnessByIndex(DskIndex, out smooth);

                SetDSKAnimPosSmoothnessByIndex(DskIndex, smooth);

                var speed = 0.0;

                siminpdatSrc.GetDSKAnimPosSpeedByIndex(DskIndex, out speed);

                SetDSKAnimPosSpeedByIndex(DskIndex, speed);

                if (!IsLoadingCompBin)
                {
                    int track_from = 0;

                    siminpdatSrc.GetTrackingSourceForDSKsByIndex(DskIndex, out track_from);

                    SetDskTrackingSourceByIndex(DskIndex, true, track_from);

                    bool track_me_position_enabled = false;

                    siminpdatSrc.GetDskTrackMEPosEnableByIndex(DskIndex, out track_me_position_enabled);

                    SetDskTrackMEPosEnableByIndex(DskIndex, track_me_position_enabled);

                    var track_me_position_parallax = 0.0;

                    siminpdatSrc.GetDskTrackMEPosParallaxByIndex(DskIndex, out track_me_position_parallax);

                    SetDskTrackMEPosParallaxByIndex(DskIndex, track_me_position_parallax);
                }

                int layer_priority = 0;

                siminpdatSrc.GetDskLayerPriorityByIndex(DskIndex, out layer_priority);

                SetDskLayerPriorityByIndex(DskIndex, layer_priority);
            }
        }

        /// <summary>
        /// Copies an overlay position element into DSK DskIndex. scale, offset, crop, rotation and
        /// layer_priority are required and throw when missing, as is the tracking trio unless
        /// IsLoadingCompBin is set. smooth and speed default to -1.0 and 1000.0.
        /// </summary>
        internal void CopyDskPositionData(XElement xeOverlayPosition, int DskIndex, bool IgnoreBorder = false, bool IsLoadingCompBin = false)
        {
            // The guard has only an upper bound, so an index equal to iDSKCount is still copied,
            // and no lower limit is checked here.
            if(xeOverlayPosition != null && DskIndex <= iDSKCount)
            {
                var scale_x = (double)xeOverlayPosition.Attribute("scale_x");
                var scale_y = (double)xeOverlayPosition.Attribute("scale_y");

                SetDskScaleByIndex(DskIndex, scale_x, scale_y);

                var offset_x = (double)xeOverlayPosition.Attribute("offset_x");
                var offset_y = (double)xeOverlayPosition.Attribute("offset_y");

                SetDskPositionByIndex(DskIndex, offset_x, offset_y);

                var crop_left = 100 * (double)xeOverlayPosition.Attribute("crop_left");
                var crop_right = 100 * (double)xeOverlayPosition.Attribute("crop_right");
                var crop_top = 100 * (double)xeOverlayPosition.Attribute("crop_top");
                var crop_bottom = 100 * (double)xeOverlayPosition.Attribute("crop_bottom");
                var crop_smooth_horizontal = 100 * (double)xeOverlayPosition.Attribute("crop_smooth_horizontal");

                var crop_smooth_vertical = (double)xeOverlayPosition.Attribute("crop_smooth_vertical");

                SetDskCropXYZByIndex(   DskIndex,
                                        crop_top,
                                        crop_left,
                                        crop_bottom,
                                        crop_right,
                                        crop_smooth_horizontal );

                var rotation_x = (double)xeOverlayPosition.Attribute("rotation_x");
                var rotation_y = (double)xeOverlayPosition.Attribute("rotation_y");
                var rotation_z = (double)xeOverlayPosition.Attribute("rotation_z");

                SetDskRotationByIndex(  DskIndex,
                                        rotation_x,
                                        rotation_y,
                                        rotation_z);
                if(!IgnoreBorder || !IsLoadingCompBin)
                {
                    var border_name = (string)xeOverlayPosition.Attribute("border_name");

                    SetDskBorderByIndex(DskIndex,
                                        border_name);
                }

                if(xeOverlayPosition.IsXAttributeExistAndNotNull("smooth"))
                {
                    var smooth = (double)xeOverlayPosition.Attribute("smooth");
                    SetDSKAnimPosSmoothnessByIndex(DskIndex, smooth);
                }
                else
                {
                    SetDSKAnimPosSmoothnessByIndex(DskIndex, -1.0);
                }

                if(xeOverlayPosition.IsXAttributeExistAndNotNull("speed"))
                {
                    var speed = (double)xeOverlayPosition.Attribute("speed");
                    SetDSKAnimPosSpeedByIndex(DskIndex, speed);
                }
                else
                {
                    SetDSKAnimPosSpeedByIndex(DskIndex, 1000.0);
                }

                if (!IsLoadingCompBin)
                {
                    // The int and bool casts throw ArgumentNullException if track_from or
                    // track_me_position_enabled is missing. Unlike the source position overload,
                    // there is no fallback to disabled tracking.
                    var track_from = (int)xeOverlayPosition.Attribute("track_from");

                    SetDskTrackingSourceByIndex(DskIndex, true, track_from);

                    var track_me_position_enabled = (bool)xeOverlayPosition.Attribute("track_me_position_enabled");

                    SetDskTrackMEPosEnableByIndex(DskIndex, track_me_position_enabled);

                    var track_me_position_parallax = (double)xeOverlayPosition.Attribute("track_me_position_parallax");

                    SetDskTrackMEPosParallaxByIndex(DskIndex, track_me_position_parallax);
                }

                // Uses the same folding as the Position overload, so an attribute of 92 stores -8
                // and -92 stores 8.
                var temp = (int)xeOverlayPosition.Attribute("layer_priority");
                if (temp >= 90 && temp <= 110)
                {
                    temp -= 100;
                }
                else if (temp >= -110 && temp <= -90)
                {
                    temp += 100;
                }
                else if (temp < -10)
                {
                    //DebugAssert
                }
                SetDskLayerPriorityByIndex(DskIndex, temp);
            }
        }

        #endregion

        #region Get-Set Data

        #region SourceABCD
        /// <summary>
        /// Only an empty string is ignored; null or any other value is handed to SetSourceForABCD,
        /// with Silent passed through.
        /// </summary>
        private void SetSourceASource(string source, bool Silent = false)
        {
            if(source != string.Empty)
            {
                SetSourceForABCD(eElements.source_a, source, Silent);                
            }
        }

        private void SetSourceBSource(string source, bool Silent = false)
        {
            if (source != string.Empty)
            {
                SetSourceForABCD(eElements.source_b, source, Silent);
            }
        }

        /// <summary>
        /// Sources C and D take no Silent flag and call SetSourceForABCD without one. As with A and
        /// B, an empty string is ignored.
        /// </summary>
        private void SetSourceCSource(string source)
        {
            if(source != string.Empty)
            {
                SetSourceForABCD(eElements.source_c, source);              
            }
        }

        private void SetSourceDSource(string source)
        {
            if(source != string.Empty)
            {
                SetSourceForABCD(eElements.source_d, source);             
            }
        }

        /// <summary>
        /// Indexes here are zero-based, from 0 for source A to 3 for source D, unlike the 1-to-4
        /// indexes of the position copy methods. Any other index returns an empty string.
        /// </summary>
        public string GetSourceByIndex(int index)
        {
            if(index == 0)
            {
                return GetSourceASource();
            }
            else if (index == 1)
            {
                return GetSourceBSource();
            }
            else if(index == 2)
            {
                return GetSourceCSource();
            }
            else if(index == 3)
            {
                return GetSourceDSource();
            }
            else
            {
                return string.Empty;
            }
        }

        private string GetSourceASource()
        {
            return GetSourceForABCD(eElements.source_a); 
        }

        private string GetSourceBSource()
        {
            return GetSourceForABCD(eElements.source_b);
        }

        private string GetSourceCSource()
        {
            return GetSourceForABCD(eElements.source_c);
        }

        private string GetSourceDSource()
        {
            return GetSourceForABCD(eElements.source_d);
        }
        #endregion

        #region TBarValues

        /// <summary>
        /// Returns the smoothness of T-bar TBarName as a number and puts its text in TBarValue. The
        /// background value may be a comma list: "0.4" returns 0.4, and "0.4,0.9" returns 0.4 while
        /// TBarValue keeps the whole string. DSK n reads overlay[n-1] and needs at least n
        /// overlays.
        /// </summary>
        private double GetTBarSmooth(eElements TBarName,out string TBarValue)
        {
            TBarValue = string.Empty;
            if(TBarName.Equals(eElements.bkgd))
            {
                TBarValue = DynSimInp.tbar.smooth;
                if(!TBarValue.Contains(','))
                {
                    // The invariant culture makes '.' the decimal separator whatever the machine's
                    // locale is.
                    return Convert.ToDouble(TBarValue, CultureInfo.InvariantCulture);
                }
                // Only the first entry of a comma list is parsed, and the rest is available to
                // callers through TBarValue.
                return Convert.ToDouble(TBarValue.Split(',')[0], CultureInfo.InvariantCulture);
            }
            else if(TBarName.Equals(eElements.dsk1) && DynSimInp.overlay.Count > 0)
            {
                var temp = (double)DynSimInp.overlay[0].tbar.smooth;
                // TBarValue for a DSK is formatted with the current culture, while the background
                // value is parsed with the invariant one.
                TBarValue = temp.ToString();
                return temp;
            }
            else if(TBarName.Equals(eElements.dsk2) && DynSimInp.overlay.Count > 1)
            {
                var temp = (double)DynSimInp.overlay[1].tbar.smooth;
                TBarValue = temp.ToString();
                return temp;
            }
            else if(TBarName.Equals(eElements.dsk3) && DynSimInp.overlay.Count > 2)
            {
                var temp = (double)DynSimInp.overlay[2].tbar.smooth;
                TBarValue = temp.ToString();
                return temp;
            }
            else if(TBarName.Equals(eElements.dsk4) && DynSimInp.overlay.Count > 3)
            {
                var temp = (double)DynSimInp.overlay[3].tbar.smooth;
                TBarValue = temp.ToString();
                return temp;
            }
            // Reached when no branch matched, including a DSK name whose overlay is not yet in
            // DynSimInp.overlay; it returns 0.0 with TBarValue still empty.
            Switcher.DebuggerBreak();
            return 0.0;
        }

        /// <summary>
        /// Uses the same lookup as GetTBarSmooth, for the barrier value. For the background, the
        /// barrier is first turned into text. When that text has no comma, the barrier value itself
        /// is converted with the invariant culture; otherwise the first list entry is parsed.
        /// </summary>
        private double GetTBarBarrier(eElements TBarName, out string TBarValue)
        {
            TBarValue = string.Empty;
            if (TBarName.Equals(eElements.bkgd))
            {
                TBarValue = DynSimInp.tbar.barrier.ToString();
                if (!TBarValue.Contains(','))
                {
                    return Convert.ToDouble(DynSimInp.tbar.barrier, CultureInfo.InvariantCulture);
                }
                return Convert.ToDouble(TBarValue.Split(',')[0], CultureInfo.InvariantCulture);
            }
            else if (TBarName.Equals(eElements.dsk1) && DynSimInp.overlay.Count > 0)
            {
                var temp = (double)DynSimInp.overlay[0].tbar.barrier;
                TBarValue = temp.ToString();
                return temp;
            }
            else if (TBarName.Equals(eElements.dsk2) && DynSimInp.overlay.Count > 1)
            {
                var temp = (double)DynSimInp.overlay[1].tbar.barrier;
                TBarValue = temp.ToString();
                return temp;
            }
            else if (TBarName.Equals(eElements.dsk3) && DynSimInp.overlay.Count > 2)
            {
                var temp = (double)DynSimInp.overlay[2].tbar.barrier;
                TBarValue = temp.ToString();
                return temp;
            }
            else if (TBarName.Equals(eElements.dsk4) && DynSimInp.overlay.Count > 3)
            {
                var temp = (double)DynSimInp.overlay[3].tbar.barrier;
                TBarValue = temp.ToString();
                return temp;
            }
            Switcher.DebuggerBreak();
            return 0.0;
        }
        #endregion

        #region UpdateWithTransition
        /// <summary>
        /// Only keys 1 to 4 are stored, and any other index is ignored without effect.
        /// </summary>
        public void SetIsDskKeyCompositeTransitionEnabled(int dskkeyIndex, bool IsEnabled)
        {
            if (dskkeyIndex == 1)
            {
                IsDsk1CompositeTransitionEnabled = IsEnabled;
            }

            if (dskkeyIndex == 2)
            {
                IsDsk2CompositeTransitionEnabled = IsEnabled;
            }

            if (dskkeyIndex == 3)
            {
                IsDsk3CompositeTransitionEnabled = IsEnabled;
            }

            if (dskkeyIndex == 4)
            {
                IsDsk4CompositeTransitionEnabled = IsEnabled;
            }
        }

        /// <summary>
        /// Keys outside 1 to 4 return false.
        /// </summary>
        public bool IsDskTransitionWithBackgroundEnabled(int dskkeyIndex)
        {
            var temp = false;
            if(dskkeyIndex == 1)
            {
                temp = IsDsk1CompositeTransitionEnabled;
            }
            if(dskkeyIndex == 2)
            {
                temp = IsDsk2CompositeTransitionEnabled;
            }
            if(dskkeyIndex == 3)
            {
                temp = IsDsk3CompositeTransitionEnabled;
            }
            if(dskkeyIndex == 4)
            {
                temp = IsDsk4CompositeTransitionEnabled;
            }
            return temp;
        }

        /// <summary>
        /// Reports whether DSK iDskKey currently transitions with the background.
        /// Versioning.TransitionWithBGKD must be on and the key's flag set. Unless
        /// IgnoreDelegateCheck is set, the element of ListOfDelegates at position iDskKey must also
        /// be true. It then holds only for a negative layer priority, so a folded priority of -5
        /// (stored as 95) is active while 5 is not.
        /// </summary>
        private bool IsDskTransitionWithBackgroundActive(int iDskKey, bool IgnoreDelegateCheck = false)
        {
            if(!Versioning.TransitionWithBGKD || 
               !IsDskTransitionWithBackgroundEnabled(iDskKey) || 
               (!IgnoreDelegateCheck && !ListOfDelegates.ElementAt(iDskKey)))
            {
                return false;
            }
            var temp = 0;
            GetDskLayerPriorityByIndex(iDskKey, out temp);
            return temp < 0 ? true : false;
        }
        #endregion

        #region TBarUpdateWithTransitionl
        /// <summary>
        /// Returns a DSK T-bar's update_with_transition value, or 0 when
        /// Versioning.TransitionWithBGKD is off. DSK n reads overlay[n-1]. An unmatched name or an
        /// overlay list that is too short calls Switcher.DebuggerBreak and returns 0.
        /// </summary>
        private short GetTBarUpdateWithTransition(SimulatedInputData.eElements TBarName)
        {
            if(!Versioning.TransitionWithBGKD)
            {
                return 0;
            }
            // The background name enters this empty branch and reaches the final return 0 without
            // calling DebuggerBreak.
            if(TBarName.Equals(eElements.bkgd))
            {

            }
            else if(TBarName.Equals(eElements.dsk1) && DynSimInp.overlay.Count > 0)
            {
                return DynSimInp.overlay[0].tbar.update_with_transition;
            }
            else if (TBarName.Equals(eElements.dsk2) && DynSimInp.overlay.Count > 1)
            {
                return DynSimInp.overlay[1].tbar.update_with_transition;
            }
            else if (TBarName.Equals(eElements.dsk3) && DynSimInp.overlay.Count > 2)
            {
                return DynSimInp.overlay[2].tbar.update_with_transition;
            }
            else if (TBarName.Equals(eElements.dsk4) && DynSimInp.overlay.Count > 3)
            {
                return DynSimInp.overlay[3].tbar.update_with_transition;
            }
            else
            {
                Switcher.DebuggerBreak();
            }
            return 0;
        }
        #endregion

        #endregion
    }
}
