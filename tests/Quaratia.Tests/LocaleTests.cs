/*
 * Checks that translation and shortcut files, given as in-memory text, load into dictionaries, and
 * that bad input makes the loader return null with an error naming the line. Text turns a string
 * into a UTF-8 stream so each loader reads it as it would read a file.
 */
using System.IO;
using System.Text;
using Quaratia.Constants;
using Quaratia.International;
using Xunit;

namespace Quaratia.Tests
{
    [Collection("Platform")]
    public class LocaleTests
    {
        private static Stream Text(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void TranslationFileMapsEnglishToTranslatedText()
        {
            string error;
            // The input holds a comment line, escaped quotes, a tab escape and an entry mapped to
            // _, and the count of 2 shows that the _ entry adds nothing.
            var strings = StringDictionary.LoadFromStream(Text("# comment\n\"Open\" :: \"Ouvrir\"\n\"Save \\\"{0}\\\"\" :: \"Enregistrer\\t{0}\"\n\"Same\" :: _\n"), out error);
            Assert.Null(error);
            Assert.Equal(2, strings.Count);
            Assert.Equal("Ouvrir", strings["Open"]);
            Assert.Equal("Enregistrer\t{0}", strings["Save \"{0}\""]);
            // a comment after an entry, and a last entry with no newline
            strings = StringDictionary.LoadFromStream(Text("\"A\" :: \"B\" # note\n\"C\" :: \"D\""), out error);
            Assert.Null(error);
            Assert.Equal(new[] { "B", "D" }, new[] { strings["A"], strings["C"] });
        }

        [Fact]
        public void TranslationFileErrorsNameTheLine()
        {
            string error;
            // The second line uses a single colon instead of ::, so the whole load fails rather
            // than skipping that line.
            Assert.Null(StringDictionary.LoadFromStream(Text("\"A\" :: \"B\"\n\"A\" : \"C\"\n"), out error));
            Assert.Equal("Error at line 2: Unrecognized Constant at line 2", error);
            // A repeated English string is an error, reported at the line where it appears the
            // second time.
            Assert.Null(StringDictionary.LoadFromStream(Text("\"A\" :: \"B\"\n\"A\" :: \"C\"\n"), out error));
            Assert.Equal("Error at line 2: English string A seen twice", error);
        }

        [Fact]
        public void ShortcutFileRemapsKeys()
        {
            string error;
            // The asserts show that ^ stands for Control, ~ for Alt and brackets for a named key,
            // and that mapping to _ leaves the shortcut as it is.
            var keys = ShortcutDictionary.LoadFromStream(Text("^s :: ^~[Delete]\n~x :: _\n"), out error);
            Assert.Null(error);
            Assert.Equal(AxKeys.Control | AxKeys.Alt | AxKeys.Delete, keys[AxKeys.Control | AxKeys.S]);
            Assert.Equal(AxKeys.Alt | AxKeys.X, keys[AxKeys.Alt | AxKeys.X]);
            // An unknown bracketed key name fails the load on its line.
            Assert.Null(ShortcutDictionary.LoadFromStream(Text("^[NoSuchKey] :: ^A\n"), out error));
            Assert.StartsWith("Error at line 1:", error);
        }
    }
}
