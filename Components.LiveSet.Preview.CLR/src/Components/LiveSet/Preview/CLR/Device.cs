/*
 * Wraps native image resources and describes layers for a preview that is saved as XML.
 * croppedimage owns a native file pointer, with its format, resolution, crop size and offset, and
 * can find a companion colour XML file from its layer-style file name. Layer holds the
 * serializable flags and names that every layer has. ImageLayerEx adds image, diffuse and specular
 * file names, which LoadImages loads into croppedimage instances. Its procamp properties read and
 * write a native image layer directly. When an ImageLayerEx is disposed, it first disposes its
 * images, then releases the native layer, and then runs the Layer teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;
using Components;
using Components.LiveSet.Generic.Particle;
using Components.LiveSet.Generic;
using Components.LiveSet.Preview.Particle;
using Components.LiveSet.Generic.Device.Base;
using Components.LiveSet.Generic.Device.Base.Media;
using Components.LiveSet.Generic.Device.Settings;
using System.IO;
using Components.LiveSet.Preview.Poodle;
using Components.LiveSet.Preview;
using System.Windows;
using System.Data.Odbc;
using Microsoft.Win32;
using Components.LiveSet.Preview.Layers;
using FrameWork.Data.Switcher;

namespace Components.LiveSet.Preview.CLR
{
    /// <summary>
    /// Declares only a parameterless constructor and holds no state.
    /// </summary>
    public class Device
    {
        public Device()
        {
        }
    }


    public partial class croppedimage : IDisposable
    {
        /// <summary>
        /// Starts empty: isvalid is false, format is -1, all sizes and offsets are zero, and there
        /// is no native file or resource. Disposing an instance that was never loaded therefore
        /// releases nothing.
        /// </summary>
        unsafe public croppedimage()
        {
            isvalid = false;
            m_filename = string.Empty;
            m_format = -1;
            m_resX = 0;
            m_resY = 0;
            m_sizeX = 0;
            m_sizeY = 0;
            m_offsetX = 0;
            m_offsetY = 0;
            m_iscropped = false;
            m_file = null;
            m_resource = null;

            m_destructed = false;
        }
        /// <summary>
        /// Finalizer path. It only runs if Dispose() was not called, because Dispose() suppresses
        /// finalization.
        /// </summary>
        ~croppedimage()
        {
            ModuleExit();
        }

        void ModuleExit()
        {
            Dispose(false);
        }

        /// <summary>
        /// m_destructed makes this idempotent, so the native file is released and deleted at most
        /// once, whether the call comes from Dispose() or the finalizer. m_file itself is not
        /// cleared here, so image() still returns the freed address after disposal and must not be
        /// used then.
        /// </summary>
        unsafe protected virtual void Dispose(bool disposing)
        {
            if (m_destructed == false)
            {
                // The field is copied to a local before the null test, and the release and delete
                // calls then work on that local.
                FrameWork.OpenGL.resource.@file* loc_file = m_file;
                if (loc_file != null)
                {
                    Module1.ReleaseResourceFile(loc_file);
                    Module1.delete(loc_file, 40);
                }


                m_destructed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native file has already been released by Dispose(true), so the finalizer must
            // not run the same cleanup again.
            GC.SuppressFinalize(this);
        }

        unsafe public bool iscropped() { return m_iscropped; }
        unsafe public int format() { return m_format; }
        unsafe public int resolutionX() { return m_resX; }
        unsafe public int resolutionY() { return m_resY; }
        unsafe public int offsetX() { return m_offsetX; }
        unsafe public int offsetY() { return m_offsetY; }
        unsafe public int sizeX() { return m_sizeX; }
        unsafe public int sizeY() { return m_sizeY; }

        /// <summary>
        /// Builds up to six candidate colour XML paths in the same folder as m_filename and returns
        /// the first one that exists, or an empty string if none exists or the name does not parse.
        /// The name must split on spaces into "layer", a layer number, and middle words. The last
        /// space-separated token is always dropped from the rebuilt name.
        /// </summary>
        unsafe public string findcolorxml()
        {
            var path = System.IO.Path.GetFileNameWithoutExtension(m_filename);
            string returnfile = String.Empty;
            string outputdirectory = System.IO.Path.GetDirectoryName(m_filename);
            outputdirectory += "\\";
            var split = path.Split(' ');
            // Only a warning: the lookup continues after the message box.
            if (path.ToLower().Contains("(col)]") == true)
                MessageBox.Show("This layer is incorrectly named. Remove (col)");
            // The match is case-insensitive. An empty file name splits to a single empty token, so
            // it also ends here with a message and an empty result.
            if (split[0].ToLower() != "layer")
            {
                MessageBox.Show("This layer is incorrectly named.  Doesn't start with layer.");
                return String.Empty;
            }


            int layernumber = -1;
            // A missing or non-integer second token returns an empty string without any message.
            if (split.Length < 2 || int.TryParse(split[1], out layernumber) == false)
                return String.Empty;
            // typeoffset shifts the layer number by 10 for names containing "diffuse" and by 20
            // for names containing "specular". The diffuse test wins if both words appear.
            // Candidates diff3 and writethis2 use this shifted number.
            int typeoffset = 0;
            if (path.ToLower().Contains("diffuse") == true)
                typeoffset = 10;
            else if (path.ToLower().Contains("specular") == true)
                typeoffset = 20;



            // Example: "...\layer 3 foo bar diffuse].png" gives layer number 3, middle words "foo
            // bar" and typeoffset 10. The candidates are then "layer 0003 foo bar color,
            // diffuse].xml", "layer 0013 ... color, diffuse].xml", "layer 0013 ... color,
            // fp].xml", "layer 0003 ... color, fp].xml", "layer 0013 ... color].xml" and "layer
            // 0003 ... color].xml". The format {0:0000} pads the number to four digits.
            string diffuse = outputdirectory + "layer " + String.Format("{0:0000}", layernumber) + " ";

            for (int i = 2; i < split.Length - 1; i++)
                diffuse += split[i] + " ";
            diffuse += "color, diffuse].xml";



            // Unlike diff3, this candidate always adds 10 to the layer number, whatever typeoffset
            // is.
            string diff2 = outputdirectory + "layer " + String.Format("{0:0000}", layernumber + 10) + " ";

            for (int i = 2; i < split.Length - 1; i++)
                diff2 += split[i] + " ";
            diff2 += "color, diffuse].xml";


            string diff3 = outputdirectory + "layer " + String.Format("{0:0000}", typeoffset + layernumber) + " ";

            for (int i = 2; i < split.Length - 1; i++)
                diff3 += split[i] + " ";
            diff3 += "color, fp].xml";


            string diff4 = outputdirectory + "layer " + String.Format("{0:0000}", layernumber) + " ";

            for (int i = 2; i < split.Length - 1; i++)
                diff4 += split[i] + " ";
            diff4 += "color, fp].xml";

            string writethis2 = outputdirectory + "layer " + String.Format("{0:0000}", typeoffset + layernumber) + " ";

            for (int i = 2; i <split.Length - 1; i++)
                writethis2 += split[i] + " ";
            writethis2 += "color].xml";

            string writethis2b = outputdirectory + "layer " + String.Format("{0:0000}", layernumber) + " ";

            for (int i = 2; i < split.Length - 1; i++)
                writethis2b += split[i] + " ";
            writethis2b += "color].xml";

            // The order of these checks sets the priority: the first candidate that exists on disk
            // is returned, and the later ones are not looked at.
            if (System.IO.File.Exists(diffuse))
            { returnfile = diffuse; }
            else if (System.IO.File.Exists(diff2))
            {
                returnfile = diff2;
            }
            else if (System.IO.File.Exists(diff3))
            {
                returnfile = diff3;
            }
            else if (System.IO.File.Exists(diff4))
            {
                returnfile = diff4;
            }
            else if (System.IO.File.Exists(writethis2))
            {
                returnfile = writethis2;
            }
            else if (System.IO.File.Exists(writethis2b))
            {
                returnfile = writethis2b;
            }


            return returnfile;
        }

        /// <summary>
        /// Returns the native file pointer this instance owns. The caller must not free it, because
        /// Dispose releases it.
        /// </summary>
        unsafe public FrameWork.OpenGL.resource.@file* image() { return m_file; }


        
        
        /// <summary>
        /// Public and set to false in the constructor. Nothing shown in this file sets it to true.
        /// </summary>
        public bool isvalid;
        string m_filename;
        int m_format;
        int m_resX;
        int m_resY;
        int m_sizeX;
        int m_sizeY;
        
        int m_offsetX;
        int m_offsetY;
        /// <summary>
        /// Reported by iscropped(). It is false until something other than the constructor sets it.
        /// </summary>
        bool m_iscropped;

        unsafe FrameWork.OpenGL.resource.@file* m_file;
        unsafe FrameWork.OpenGL.resource.resource* m_resource;
        /// <summary>
        /// Guards Dispose so that the native release runs only once.
        /// </summary>
        bool m_destructed;
    }

    /// <summary>
    /// Each public property except PsdIndex is written as an XML attribute. PsdIndex is marked
    /// XmlIgnore, so it lives only at runtime.
    /// </summary>
    [Serializable]

    public class Layer : IDisposable
    {
        String m_displayname;
        String m_name;
        bool m_enabled;
        bool m_optional;
        int m_layerindex;
        bool m_uservisible;
        String m_master;
        
        /// <summary>
        /// Defaults to true in the constructor, like m_enabled.
        /// </summary>
        bool m_masterenabled;

        /// <summary>
        /// The only state the Layer teardown changes. Dispose_Base sets it once and does nothing on
        /// later calls.
        /// </summary>
        bool m_basedestructed;
        int m_psd_index;
        
        public Layer()
        {
            m_displayname = string.Empty;
            m_name = string.Empty;
            m_enabled = true;
            m_optional = false;
            m_layerindex = 0;
            m_uservisible = false;
            m_master = string.Empty;
            m_masterenabled = true;
            m_basedestructed = false;
            // -1 marks a layer with no PSD index assigned.
            m_psd_index = -1;
        }
        ~Layer()
        {
            ModuleExit();
        }
        void ModuleExit()
        {
            Dispose(false);
        }
        /// <summary>
        /// Holds no resources of its own. It only flips m_basedestructed the first time it is
        /// called.
        /// </summary>
        void Dispose_Base()
        {
            if(m_basedestructed==false)
            {
                m_basedestructed = true;
            }
        }
        
        [System.Xml.Serialization.XmlAttribute]
        public string DisplayName
        {
            get
            {
                return m_displayname;
            }
            set
            {
                m_displayname = value;
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public String Master
        {
            get
            {
                return m_master;
            }
            set
            {
                m_master = value;
                
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool MasterEnabled
        {
            get
            {
                return m_masterenabled;
            }
            set
            {
                m_masterenabled = value;
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public bool Optional
        {
            get
            {
                return m_optional;
            }
            set
            {
                m_optional = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool UserVisible
        {
            get
            {
                return m_uservisible;
            }
            set
            {
                m_uservisible = value;
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public int Index
        {
            get
            {
                return m_layerindex;
            }
            set
            {
                m_layerindex = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int PsdIndex
        {
            get
            {
                return m_psd_index;
            }
            set { m_psd_index = value;
            }
        }
        /// <summary>
        /// Both branches do the same thing, so explicit disposal and finalization end the base
        /// layer the same way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Dispose_Base();
            }
            else
            {
                Dispose_Base();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        

    }

    /// <summary>
    /// Adds image file names and a native image layer to Layer. The procamp properties below are
    /// stored in that native layer rather than in fields.
    /// </summary>
    [Serializable]
    public class ImageLayerEx : Layer, IDisposable
    {
        
        /// <summary>
        /// Native image layer. Every procamp property casts it to input_settings_procamp_type* and
        /// reads or writes it through Module1. DisposeImageLayer releases it and sets it to null.
        /// </summary>
        unsafe layer.image_ex* m_imagelayer;

        croppedimage m_imagefile;
        croppedimage m_specfile;
        croppedimage m_difffile;
        string m_imagename;
        string m_specularname;
        string m_diffusename;
        /// <summary>
        /// Separate from Layer's flag, so the image teardown and the base teardown each run once.
        /// </summary>
        bool m_destructed;
        double m_fade;
        double m_alpha;

        /// <summary>
        /// In both branches, the finally block makes sure the base Layer teardown still runs if
        /// disposing the images or the native layer throws.
        /// </summary>
        override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeImageLayer();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                try
                {
                    DisposeImageLayer();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        /// <summary>
        /// Disposes the three croppedimage instances first, setting each field to null even if it
        /// was already null. Then it releases and deletes the native image layer and sets it to
        /// null, so a later call finds nothing to free.
        /// </summary>
        unsafe void DisposeImageLayer()
        {
            if (m_destructed == false)
            {
                if (m_imagefile != null)
                {
                    m_imagefile.Dispose();
                }
                m_imagefile = null;

                if (m_specfile != null)
                {
                    m_specfile.Dispose();
                }
                m_specfile = null;

                if (m_difffile != null)
                {
                    m_difffile.Dispose();
                }
                m_difffile = null;

                layer.image_ex * loc_imagelayer = m_imagelayer;
                if (loc_imagelayer != null)
                {
                    Module1.ReleaseImageLayer(loc_imagelayer);
                    // Frees the native layer's memory after ReleaseImageLayer has let it go.
                    Module1.delete(loc_imagelayer, 336);
                    m_imagelayer = null;
                }
                m_destructed = true;

            }
        }

        


        [System.Xml.Serialization.XmlAttribute]
         public string FileName
        {
            get
            {
                return m_imagename;
            }
            set
            {
                m_imagename = value;
            }
        }
        
         [System.Xml.Serialization.XmlAttribute]
         public string SpecularImage
        {
            get
            {
                return m_specularname;
            }
            set
            {
                m_specularname = value;
            }
        }

         [System.Xml.Serialization.XmlAttribute]
         public string DiffuseImage
         {
             get
             {
                 return m_diffusename;
             }
             set
             {
                 m_diffusename = value;
             }
         }

         /// <summary>
         /// Read-only and kept out of XML.
         /// </summary>
         [System.Xml.Serialization.XmlIgnore]
         public double Fade
         {
             get
             {
                 return m_fade;
             }
         }
         /// <summary>
         /// Getter only, and no code shown assigns m_alpha.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         public double Alpha
         {
             get
             {
                 return m_alpha;
             }
         }


         /// <summary>
         /// The getter and setter go straight to the native layer, so the value is the live one and
         /// is not cached. Writes are narrowed from double to float, so values lose precision
         /// beyond float range and accuracy.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double Contrast
         {
             get
             {
                 return Module1.GetContrast((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetContrast((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// Same native pass-through as Contrast, for the contrast midpoint.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double ContrastMid
         {
             get
             {
                 return Module1.GetContrastMid((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetContrastMid((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }
         /// <summary>
         /// Same pattern: reads and writes brightness in the native layer, narrowed to float on
         /// write.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double Brightness
         {
             get
             {
                 return Module1.GetBrightness((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetBrightness((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// Same native pass-through for saturation.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double Saturation
         {
             get
             {
                 return Module1.GetSaturation((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetSaturation((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// Same native pass-through for hue.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double Hue
         {
             get
             {
                 return Module1.GetHue((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetHue((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// U and V offsets and gains follow the same pattern. Each casts the native layer pointer
         /// to the procamp settings type.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double UOffset
         {
             get
             {
                 return Module1.GetUOffset((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetUOffset((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         [System.Xml.Serialization.XmlAttribute]
         unsafe public double VOffset
         {
             get
             {
                 return Module1.GetVOffset((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetVOffset((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// Same native pass-through for U gain, written as float.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double UGain
         {
             get
             {
                 return Module1.GetUGain((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetUGain((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }

         /// <summary>
         /// Same native pass-through for V gain, written as float.
         /// </summary>
         [System.Xml.Serialization.XmlAttribute]
         unsafe public double VGain
         {
             get
             {
                 return Module1.GetVGain((input_settings_procamp_type*)m_imagelayer);
             }
             set
             {
                 Module1.SetVGain((input_settings_procamp_type*)m_imagelayer, (float)value);
             }
         }


         /// <summary>
         /// Does nothing if RootDir is the empty string. Otherwise it loads the main image, then
         /// the diffuse image, then the specular image. Each name that is not the empty string
         /// replaces its croppedimage, and the old one is disposed first so its native file is
         /// released. Example: RootDir "D:\show" and FileName "bg.png" load "D:\show\bg.png".
         /// </summary>
         unsafe public void LoadImages(string RootDir)
         {
             if (RootDir != String.Empty)
             {
                 
                 if (m_imagename != String.Empty)
                 {
                     // The previous image must be disposed before the reference is replaced, or
                     // its native file would be released only when the finalizer runs.
                     if (m_imagefile != null)
                         m_imagefile.Dispose();
                     m_imagefile = null;
                     m_imagefile = new croppedimage();
                     var loc_filepath = RootDir + "\\" + m_imagename;
                     m_imagefile.load(loc_filepath);
                     
                 }

                 // Same replace-and-load steps for the diffuse image.
                 if (m_diffusename != String.Empty)
                 {
                     if (m_difffile != null)
                         m_difffile.Dispose();
                     m_difffile = null;
                     m_difffile = new croppedimage();
                     var loc_filepath = RootDir + "\\" + m_diffusename;
                     m_difffile.load(loc_filepath);

                 }

                 // Same replace-and-load steps for the specular image.
                 if (m_specularname != String.Empty)
                 {
                     if (m_specfile != null)
                         m_specfile.Dispose();
                     m_specfile = null;
                     m_specfile = new croppedimage();
                     var loc_filepath = RootDir + "\\" + m_specularname;
                     m_specfile.load(loc_filepath);
                 }
                 
             }
         }
    }
}
