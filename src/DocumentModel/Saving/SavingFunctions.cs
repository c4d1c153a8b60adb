/*
 * Converts document-model values to and from Saveable trees (Scalar, KeyedDictionary, OrderedList,
 * BinaryData, object references) for persistence. GetSaveableFromObject and GetObjectFromSaveable
 * dispatch on type to private writer/reader pairs for arrow pairs, borders, images, fills and
 * state style lists. Rectangles and attributed strings are converted by extension methods that
 * callers use directly. Each writer's keys and value types must match its reader's casts exactly.
 * Further helpers round-trip an attributed string through a binary stream and read pre-6 image
 * entries for the legacy image box loader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.Objects;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Saving
{
    static class SavingFunctions
    {
        #region From objects to Saveables
        /// <summary>
        /// Returns a Saveable instance that represents the current object.
        /// </summary>
        /// <typeparam name="T">the type of the argument</typeparam>
        /// <param name="obj">the object for which the saveable will be returned</param>
        /// <returns>a saveable object that represents the current object.</returns>
        [ComVisible(true)]
        public static Saveable GetSaveableFromObject<T>(T obj)
        {
            // A null object gives null, and GetObjectFromSaveable turns null back into default(T).
            if (obj == null)
                return null;

            // The scalar check uses the static type T, while the enum check below uses the runtime
            // type.
            if (Scalar.CanBeScalar(typeof(T)))
                return new Scalar(obj);

            // The enum is unboxed to int, which only succeeds for int-backed enums; others throw
            // InvalidCastException.
            if (obj.GetType().IsEnum)
                return new Scalar((int)(object)obj);

            // The as-cast accepts any Fill subclass, but GetFillKeyedDictionary writes only solid
            // and linear-gradient fills.
            Fill fillObj = obj as Fill;
            if (fillObj != null)
                return GetFillKeyedDictionary(fillObj);

            StateStylesList ssList = obj as StateStylesList;
            if (ssList != null)
                return GetOrderedListFromStateStylesList(ssList);

            if (obj is ArrowPair)
                return GetKeyedDictionaryFromArrowPair((ArrowPair) (object) obj);

            if (obj is Borders)
                return GetKeyedDictionaryFromBorders((Borders)(object)obj);

            if (obj is HashedImageRef)
                return GetKeyedDictionaryFromImage((HashedImageRef) (object) obj);

            // Unsupported types also give null, which cannot be told apart from a null input.
            return null;
        }

        #endregion

        [ComVisible(true)]
        public static T GetObjectFromSaveable<T>(Saveable saveable)
        {
            if (saveable == null)
                return default(T);

            // Any Scalar is cast straight to T before the type checks, so the saved value's boxed
            // type must match T.
            Scalar s = saveable as Scalar;
            if (s != null)
                return (T)s.Value;

            Type type = typeof(T);

            Type fillType = typeof(Fill);
            // Subclasses of Fill are accepted because the dictionary records its own fill-type,
            // which picks the concrete class.
            if (type == fillType || type.IsSubclassOf(fillType))
                return (T)(object)LoadFillFromKeyedDictionary((KeyedDictionary)(object)saveable);

            if (type == typeof(StateStylesList))
                return (T)(object)LoadStateStylesListFromOrderedList((OrderedList)(object)saveable);

            if (type == typeof(ArrowPair))
                return (T)(object)LoadArrowPairFromKeyedDictionary((KeyedDictionary)(object)saveable);

            if (type == typeof(Borders))
                return (T)(object)LoadBordersFromKeyedDictionary((KeyedDictionary)(object)saveable);

            if (type == typeof(HashedImageRef))
                return (T)(object)LoadImageFromKeyedDictionary((KeyedDictionary)(object)saveable);

            // Unrecognised target types give default(T), silently dropping the saved value.
            return default(T);
        }

        #region ConnectorPairs

        private static KeyedDictionary GetKeyedDictionaryFromArrowPair(ArrowPair pair)
        {
            KeyedDictionary dict = new KeyedDictionary();
            // Arrow styles are stored as ints; the reader casts them back through int to
            // ConnectorArrowStyle.
            dict.Add("Start", (int)pair.First);
            dict.Add("End", (int)pair.Second);
            return dict;
        }


        private static ArrowPair LoadArrowPairFromKeyedDictionary(KeyedDictionary dict)
        {
            return new ArrowPair((ConnectorArrowStyle)(int)dict["Start"], (ConnectorArrowStyle)(int)dict["End"]);
        }
        #endregion

        #region Borders
        private static KeyedDictionary GetKeyedDictionaryFromBorders(Borders borders)
        {
            KeyedDictionary dict = new KeyedDictionary();
            dict.Add("Left", borders.Left);
            dict.Add("Top", borders.Top);
            dict.Add("Right", borders.Right);
            dict.Add("Bottom", borders.Bottom);
            return dict;
        }

        private static Borders LoadBordersFromKeyedDictionary(KeyedDictionary dict)
        {
            // The values are cast to float, so they must have been saved as floats, which holds
            // when Borders exposes float sides.
            return new Borders((float)dict["Left"], (float)dict["Top"], (float)dict["Right"], (float)dict["Bottom"]);
        }
        #endregion

        #region Images
        [ComVisible(true)]
        public static KeyedDictionary GetKeyedDictionaryFromImage(HashedImageRef image)
        {
            // An empty image is written as a dictionary with no entries;
            // LoadImageFromKeyedDictionary returns HashedImageRef.EmptyImage whenever its Stream
            // entry reads as null.
            if (!image.IsEmpty())
            {
                var dict = new KeyedDictionary();
                dict.Add("Stream", new BinaryData(image.ImageBinaryStream));
                dict.Add("Extension", image.ImageFileExtension);
                dict.Add("Hash", image.ImageHash);
                return dict;
            }

            return new KeyedDictionary();
        }

        [ComVisible(true)]
        public static HashedImageRef LoadImageFromKeyedDictionary(KeyedDictionary dict)
        {
            Saveable streamSaveable = dict["Stream"];

            if (streamSaveable != null)
                return new HashedImageRef(((BinaryData)streamSaveable).Data, (string)dict["Extension"], (string)dict["Hash"]);

            return HashedImageRef.EmptyImage;
        }
        #endregion

        #region Rectangles, used for preserverCorners
        [ComVisible(true)]
        public static KeyedDictionary GetKeyedDictionaryFromRectangle(this AxRectangleF rect)
        {
            var dict = new KeyedDictionary();
            // Left and Top are written as X and Y, and the reader passes them back as the first
            // two constructor arguments.
            dict.Add("X", rect.Left);
            dict.Add("Y", rect.Top);
            dict.Add("Width", rect.Width);
            dict.Add("Height", rect.Height);

            return dict;
        }

        [ComVisible(true)]
        public static AxRectangleF LoadRectangleFromKeyedDictionary(this KeyedDictionary dict)
        {
            return new AxRectangleF((float)dict["X"], (float)dict["Y"], (float)dict["Width"], (float)dict["Height"]);
        }
        #endregion

        #region StateStyleLists
        private static OrderedList GetOrderedListFromStateStylesList(IEnumerable<WidgetStyle> list)
        {
            var retList = new OrderedList();

            foreach (WidgetStyle styleRef in list)
                retList.Add(new InternalObjectReference(styleRef));

            return retList;
        }

        private static StateStylesList LoadStateStylesListFromOrderedList(IEnumerable<Saveable> list)
        {
            // Every element must be an ObjectReference, or the Cast throws InvalidCastException
            // when the sequence is enumerated.
            var objRefList = list.Cast<ObjectReference>();
            return new StateStylesList(objRefList.Select(styleRef => (WidgetStyle)styleRef.ReferredObject));
        }

        #endregion

        #region Fills

        [ComVisible(true)]
        public static KeyedDictionary GetFillKeyedDictionary(Fill fill)
        {
            var retDict = new KeyedDictionary();

            // Colors are stored as ARGB ints. A Fill of any other type yields an empty dictionary,
            // for which the reader's switch returns null.
            if (fill is SolidFill)
            {
                var solidFillObj = fill as SolidFill;
                retDict["fill-type"] = "solid";
                retDict["fill-color"] = solidFillObj.Color.ToArgb();
            }
            else if (fill is LinearGradientFill)
            {
                var gradFill = fill as LinearGradientFill;
                retDict["fill-type"] = "linear-gradient";
                retDict["fill-angle"] = gradFill.FillAngle;

                // Offsets and colors go into two parallel lists, and index i of each forms one
                // stop; for example, offsets [0, 1] and colors [red, blue] rebuild two stops.
                var offsetList = new OrderedList();
                var colorList = new OrderedList();
                foreach (var stop in gradFill.Stops)
                {
                    offsetList.Add(stop.OffsetFraction);
                    colorList.Add(stop.StopColor.ToArgb());
                }

                retDict["fill-offsets"] = offsetList;
                retDict["fill-colors"] = colorList;
            }

            return retDict;
        }

        [ComVisible(true)]
        public static Fill LoadFillFromKeyedDictionary(KeyedDictionary dict)
        {
            // Unknown or absent fill types fall through to the default case and load as null.
            string fillType = (string)dict["fill-type"];

            switch (fillType)
            {
                case "solid":
                    return new SolidFill(AxColor.FromArgb((int)dict["fill-color"]));

                case "linear-gradient":
                    var offsetList = (OrderedList)dict["fill-offsets"];
                    var colorList = (OrderedList)dict["fill-colors"];
                    var gradFill = new LinearGradientFill { FillAngle = (float)dict["fill-angle"] };
                    // The loop is driven by the offset count, so the color list must be at least
                    // as long as the offset list.
                    for (int i = 0; i < offsetList.Count; i++)
                        gradFill.AddStop(new GradientStop((float)offsetList[i], AxColor.FromArgb((int)colorList[i])));
                    return gradFill;

                default:
                    return null;
            }
        }

        [ComVisible(true)]
        public static Fill LoadFillFromLegacyFill(LegacyFill legacyFill)
        {
            // Legacy fills are selected by their TypeName string and then cast to the matching
            // legacy subclass.
            switch (legacyFill.TypeName)
            {
                case "Quaratia:Drawing:SolidFill":
                    return new SolidFill(((LegacySolidFill) legacyFill).Color);

                case "Quaratia:Drawing:LinearGradientFill":
                    var gradFill = new LinearGradientFill();
                    LegacyLinearGradientFill l = (LegacyLinearGradientFill) legacyFill;
                    // Stops are copied only after ForceLoadStops has been called on the legacy
                    // fill.
                    l.ForceLoadStops();
                    gradFill.FillAngle = l.FillAngle;
                    
                    foreach (var stop in l.Stops)
                        gradFill.AddStop(new GradientStop(stop.OffsetFraction, stop.StopColor));
                    return gradFill;

                default:
                    return null;
            }
        }


        #endregion

        #region TextRun/AttributedString
        private static KeyedDictionary GetKeyedDictionaryFromTextRun(TextRun run)
        {
            var dict = new KeyedDictionary();

            // Color is written as an ARGB int and alignment as an int;
            // GetTextRunFromKeyedDictionary reads them back with the same casts.
            dict["text"] = run.Text;
            dict["ends-paragraph"] = run.EndsParagraph;
            dict["font-name"] = run.FontName;
            dict["font-size"] = run.FontSize;
            dict["bold"] = run.Bold;
            dict["italic"] = run.Italic;
            dict["underline"] = run.Underline;
            dict["color"] = run.ForeGroundColor.ToArgb();
            dict["horizontal-alignment"] = (int)run.HorizontalAlignment;
            dict["line-spacing"] = run.LineSpacing;
            
            return dict;
        }

        [ComVisible(true)]
        public static OrderedList GetRunListFromAttributedString(this AxAttributedString attributedString)
        {
            var runList = new OrderedList();

            runList.AddRange(attributedString.Runs.Select(run => GetKeyedDictionaryFromTextRun(run)).Cast<Saveable>());

            return runList;
        }

        private static TextRun GetTextRunFromKeyedDictionary(KeyedDictionary dict)
        {
            var retRun = new TextRun();

            // Carriage returns are removed on load, so "a\r\nb" becomes "a\nb".
            retRun.Text = ((string)dict["text"]).Replace("\r", "");
            retRun.EndsParagraph = (bool)dict["ends-paragraph"];
            retRun.FontName = (string)dict["font-name"];
            retRun.FontSize = (float)dict["font-size"];
            retRun.Bold = (bool)dict["bold"];
            retRun.Italic = (bool)dict["italic"];
            retRun.Underline = (bool)dict["underline"];
            retRun.ForeGroundColor = AxColor.FromArgb((int)dict["color"]);
            retRun.HorizontalAlignment = ((AxStringAlignment)(int)dict["horizontal-alignment"]);
            retRun.LineSpacing = (float)dict["line-spacing"];
            return retRun;
        }

        [ComVisible(true)]
        public static AxAttributedString GetAttributedStringFromRunList(this IEnumerable<Saveable> list)
        {
            var result = new AxAttributedString(list.Cast<KeyedDictionary>().Select(runDict => GetTextRunFromKeyedDictionary(runDict)));
            // Bullet attributes are fixed only after every run has been built into the string.
            result.FixBulletedListAttributes();
            return result;
        }
        #endregion

        #region Stream Serialization
        [ComVisible(true)]
        public static Stream GetStream(this AxAttributedString attributedString)
        {
            var stream = new MemoryStream();
            OrderedList runList = GetRunListFromAttributedString(attributedString);

            Version ver = Assembly.GetCallingAssembly().GetName().Version;
            BinaryPersistenceIO.Save(runList, stream, ver.Major == 6 ? new Version(6, 0, 3, 0) : new Version(ver.Major, 0, 0, 0));

            // The stream is returned without being rewound; GetAttributedStringFromStream seeks to
            // the start itself when the stream allows it.
            return stream;
        }

        [ComVisible(true)]
        public static AxAttributedString GetAttributedStringFromStream(Stream stream)
        {
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            // The stream must hold an OrderedList of run dictionaries, or this cast throws.
            var list = (OrderedList)BinaryPersistenceIO.Load(stream, 96f);

            return GetAttributedStringFromRunList(list);
        }
        #endregion

        #region ImageBox
        [ComVisible(true)]
        public static HashedImageRef GetHashedImageRefFromPre6Save(ObjectPersistenceContext context, string image,
                                                            string ext, string hash)
        {
            // An absent image key leaves the stream null and an absent extension key leaves it
            // empty. The hash key is cast without a presence check.
            Stream str = null;
            string extension = "";

            if (context[image] != null)
                str = ((BinaryData) context[image]).Data;

            if (context[ext] != null)
                extension = (string)context[ext];

            return new HashedImageRef(str, extension, (string) context[hash]);
        }
        #endregion
    }
}
