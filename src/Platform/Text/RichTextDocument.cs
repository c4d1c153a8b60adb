/*
 * Object model for rich text. A document holds its top-level blocks in order; a block is either a
 * paragraph of text runs or a list whose blocks can be paragraphs or further lists, so lists nest.
 * Each run carries its text together with an attribute set and a start index. Children are exposed
 * through iterators, so callers outside these classes change them only through Add and Remove.
 */
using System.Collections.Generic;
using Quaratia.Linq;

namespace Quaratia.Platform.Text {
    internal class RichTextDocument {
        public void Add(Block block) => _Blocks.Add(block);
        /// <summary>
        /// List.Remove drops only the first equal entry and returns false when the block is absent.
        /// </summary>
        public bool Remove(Block block) => _Blocks.Remove(block);

        public IEnumerable<Block> Blocks {
            get {
                // Items are yielded lazily from the live list, so calling Add or Remove while
                // enumerating makes the List<T> enumerator throw InvalidOperationException.
                foreach (var b in _Blocks) yield return b;
            }
        }

        readonly List<Block> _Blocks = new List<Block>();
    }

    internal abstract class DocumentElement {
        public Quaratia.Platform.RichTextServices.RichTextAttributeSet Attributes { get; set; }
        public int StartIndex { get; set; }
    }

    internal abstract class Block {
        public Quaratia.Platform.Drawing.AxStringAlignment HorizontalAlignment { get; set; }
    }

    internal class Paragraph : Block {
        public void Add(Run run) => _Runs.Add(run);
        public bool Remove(Run run) => _Runs.Remove(run);

        public IEnumerable<Run> Runs {
            get {
                foreach (var r in _Runs) yield return r;
            }
        }

        readonly List<Run> _Runs = new List<Run>();
    }

    internal class List : Block {
        public ListStyle Style { get; set; }
        public void Add(Block block) => _Blocks.Add(block);
        public bool Remove(Block block) => _Blocks.Remove(block);

        public IEnumerable<Block> Blocks {
            get {
                foreach (var b in _Blocks) yield return b;
            }
        }

        readonly List<Block> _Blocks = new List<Block>();
    }

    internal class Run : DocumentElement {
        public string Text { get; set; }
    }
}
