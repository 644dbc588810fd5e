// Stand-in for MicroStation's API (Bentley.DgnPlatformNET), written from CONNECTRebar's calls; not MicroStation's code.
// It reads no DGN content: a design file holds what the host and the add-in put into it.
using System;
using System.Collections.Generic;
using System.IO;
using Bentley.DgnPlatformNET.Elements;
using Bentley.GeometryNET;

namespace Bentley.DgnPlatformNET
{
    public enum StatusInt
    {
        Success = 0,
        Error = 32768
    }

    public enum DgnModelStatus
    {
        Success = 0,
        DuplicateModelName
    }

    public enum DgnFileOpenMode
    {
        ReadOnly
    }

    public enum DgnModelType
    {
        Normal,
        Sheet
    }

    public enum TextStyleProperty
    {
        Height,
        Width
    }

    public static class SymbologyValue
    {
        public const uint ColorByLevel = 0xffffffff;
        public const uint WeightByLevel = 0xffffffff;
    }

    public class DgnDocument
    {
        internal string FileName;

        public static DgnDocument CreateForLocalFile(string fileName)
        {
            return new DgnDocument { FileName = fileName };
        }
    }

    public class DgnFileOwner
    {
        public DgnFile DgnFile { get; internal set; }
    }

    public class DgnFile
    {
        internal readonly string FileName;
        internal readonly List<DgnModel> Models = new List<DgnModel>();
        internal readonly FileLevelCache LevelCache = new FileLevelCache();
        internal readonly List<DgnTextStyle> TextStyles = new List<DgnTextStyle>();

        internal DgnFile(string fileName)
        {
            FileName = fileName;
        }

        public static DgnFileOwner Create(DgnDocument document, DgnFileOpenMode openMode)
        {
            return new DgnFileOwner { DgnFile = new DgnFile(document.FileName) };
        }

        public void LoadDgnFile(out StatusInt openStatus)
        {
            openStatus = File.Exists(FileName) ? StatusInt.Success : StatusInt.Error;
        }

        // The model's index in the file, or -1 where it has none of that name.
        public int FindModelIdByName(string name)
        {
            return Models.FindIndex(model => string.Equals(model.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public DgnModel LoadRootModelById(out StatusInt status, int modelId, bool fillCache, bool loadAttachments, bool includeUndisplayed)
        {
            bool found = modelId >= 0 && modelId < Models.Count;
            status = found ? StatusInt.Success : StatusInt.Error;
            return found ? Models[modelId] : null;
        }

        // Adds a new empty model; the seed model gives it nothing, as the stand-in keeps no model settings.
        public DgnModel CreateNewModel(out DgnModelStatus status, string name, DgnModelType type, bool is3d, DgnModel seedModel)
        {
            if (FindModelIdByName(name) >= 0)
            {
                status = DgnModelStatus.DuplicateModelName;
                return null;
            }
            DgnModel model = new DgnModel(name, type);
            Models.Add(model);
            status = DgnModelStatus.Success;
            return model;
        }

        public FileLevelCache GetLevelCache()
        {
            return LevelCache;
        }

        public IEnumerable<DgnTextStyle> GetTextStyles()
        {
            return TextStyles;
        }
    }

    public class DgnModel
    {
        internal readonly string Name;
        internal readonly DgnModelType Type;
        internal readonly List<Element> Elements = new List<Element>();
        private readonly ModelInfo modelInfo = new ModelInfo();

        internal DgnModel(string name, DgnModelType type)
        {
            Name = name;
            Type = type;
        }

        public ModelInfo GetModelInfo()
        {
            return modelInfo;
        }
    }

    public class ModelInfo
    {
        // Units of resolution in a master unit; every model of the stand-in counts the same.
        public double UorPerMaster
        {
            get { return 10000; }
        }
    }

    public class DgnTextStyle
    {
        private readonly double height;
        private readonly double width;

        internal DgnTextStyle(string name, double height, double width)
        {
            Name = name;
            this.height = height;
            this.width = width;
        }

        public string Name { get; }

        /// <summary>
        /// Any property other than Height gives the width, and the call reports success every time,
        /// whereas MicroStation looks up the property asked for.
        /// </summary>
        public StatusInt GetProperty(TextStyleProperty property, out double value)
        {
            value = property == TextStyleProperty.Height ? height : width;
            return StatusInt.Success;
        }
    }

    // A level is known by its name in the stand-in.
    public struct LevelId
    {
        internal string Name;
    }

    public struct LevelHandle
    {
        public bool IsValid
        {
            get { return LevelId.Name != null; }
        }

        public LevelId LevelId { get; internal set; }
    }

    public class FileLevelCache
    {
        internal readonly List<string> LevelNames = new List<string> { "Default" };

        public LevelHandle GetLevelByName(string levelName, bool caseSensitive)
        {
            string name = LevelNames.Find(level => string.Equals(level, levelName, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
            return new LevelHandle { LevelId = new LevelId { Name = name } };
        }
    }

    public class ElementPropertiesSetter
    {
        private LevelId level;
        private uint color;
        private uint weight;

        public void SetLevel(LevelId level)
        {
            this.level = level;
        }

        public void SetColor(uint color)
        {
            this.color = color;
        }

        public void SetWeight(uint weight)
        {
            this.weight = weight;
        }

        /// <summary>
        /// Writes level, color and weight every time, including defaults for any setter not called,
        /// whereas MicroStation's setter changes only the properties that were set.
        /// </summary>
        public void Apply(Element element)
        {
            element.Level = level;
            element.Color = color;
            element.Weight = weight;
        }
    }

    public class TextBlock
    {
        internal readonly DgnTextStyle TextStyle;
        internal readonly DgnModel Model;
        internal DPoint3d UserOrigin;
        internal string Text = "";

        public TextBlock(DgnTextStyle textStyle, DgnModel model)
        {
            TextStyle = textStyle;
            Model = model;
        }

        public void SetUserOrigin(DPoint3d origin)
        {
            UserOrigin = origin;
        }

        public void AppendText(string text)
        {
            Text += text;
        }
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    public abstract class Element
    {
        internal readonly DgnModel Model;
        internal LevelId Level;
        internal uint Color;
        internal uint Weight;

        protected Element(DgnModel model)
        {
            Model = model;
        }

        public StatusInt AddToModel()
        {
            Model.Elements.Add(this);
            return StatusInt.Success;
        }
    }

    public class LineElement : Element
    {
        internal readonly DSegment3d Segment;

        /// <summary>
        /// The template element is ignored, so the line takes no symbology from it as it would in
        /// MicroStation. Its level, color and weight stay at their defaults until a setter applies
        /// them.
        /// </summary>
        public LineElement(DgnModel model, Element templateElement, DSegment3d segment) : base(model)
        {
            Segment = segment;
        }
    }

    public class TextElement : Element
    {
        internal readonly TextBlock TextBlock;

        internal TextElement(TextBlock textBlock) : base(textBlock.Model)
        {
            TextBlock = textBlock;
        }
    }

    public static class TextHandlerBase
    {
        /// <summary>
        /// The template element is ignored here too, unlike MicroStation, where the new text
        /// element takes its properties from it.
        /// </summary>
        public static Element CreateElement(Element templateElement, TextBlock textBlock)
        {
            return new TextElement(textBlock);
        }
    }
}
