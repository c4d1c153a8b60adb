/*
 * Packs several named parts into one stream of fixed 4096-byte pages. Each page holds a 4-byte
 * part id, up to 4084 payload bytes and an 8-byte epilogue that either links to the part's next
 * page or records how many payload bytes the last page holds. Page 0 carries the header, a
 * serialized dictionary listing each part's id, name and first page; it is loaded at construction
 * in Read mode and rewritten after each CreatePart, or once at EndUpdate when BeginUpdate came
 * first. Parts are written and read through the nested PartStream, which shares the parent's
 * stream and its next-free-page counter, so pages are handed out in order across all parts. A
 * written part must be closed so its final epilogue is stored.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving.Packaging
{
  public class MultiStore
  {
    private System.IO.Stream _Data;
    private PackageStoreAccessMode _Mode;
    private MultiStoreHeader _Header;
    /// <summary>
    /// Index of the next unclaimed page; starts at 1 in Write mode because page 0 holds the header,
    /// and is advanced both by CreatePart and by PartStream when a part spills onto a new page.
    /// </summary>
    private int _NextFreePageIndex;
    /// <summary>
    /// While true, CreatePart skips rewriting the header, so a batch of parts costs one header save
    /// at EndUpdate.
    /// </summary>
    private bool _IsUpdating;
    /// <summary>
    /// Page layout: 4 preamble bytes for the part id, 4084 payload bytes, then a 4-byte tag and
    /// 4-byte value at offsets 4088 and 4092 (4 + 4084 + 8 = 4096).
    /// </summary>
    private const int PAGE_SIZE = 4096;
    private const int PAGE_PREAMBLE_SIZE = 4;
    private const int PAGE_EPILOGUE_SIZE = 8;
    private const int PAGE_PAYLOAD = 4084;
    private const int HEADER_ID = 0;

    /// <summary>
    /// Read mode loads the header from page 0 right away; Write mode truncates the stream to one
    /// header page and starts allocation at page 1; ReadWrite throws.
    /// </summary>
    public MultiStore(System.IO.Stream s, PackageStoreAccessMode mode)
    {
      this._Mode = mode;
      this._Data = s;
      switch (mode)
      {
        case PackageStoreAccessMode.Read:
          this._Data = s;
          this.LoadHeader();
          break;
        case PackageStoreAccessMode.Write:
          this._Data = s;
          this._Header = new MultiStoreHeader();
          s.Seek(0L, SeekOrigin.Begin);
          s.SetLength(PAGE_SIZE);
          this._NextFreePageIndex = 1;
          break;
        case PackageStoreAccessMode.ReadWrite:
          throw new Exception("Read/Write Package stores are not supported");
      }
    }

    /// <summary>
    /// Open part streams write their epilogues to this stream on Close, so they need closing before
    /// it.
    /// </summary>
    [ComVisible(true)]
    public void Close()
    {
      this._Data.Close();
    }

    [ComVisible(true)]
    public System.Collections.Generic.IEnumerable<string> PartNames
    {
      [ComVisible(true)] get
      {
        return this._Header.ItemNames;
      }
    }

    /// <summary>
    /// The header is stored as part id 0 starting on page 0, so it is read like any other part and
    /// turned into a keyed dictionary.
    /// </summary>
    private void LoadHeader()
    {
      MultiStore.PartStream partStream = new MultiStore.PartStream(0, this, 0);
      KeyedDictionary dict = (KeyedDictionary) BinaryPersistenceIO.Load((System.IO.Stream) partStream, 96f);
      this._Header = new MultiStoreHeader();
      this._Header.LoadObjectFromDictionary(dict);
    }

    [ComVisible(true)]
    public void BeginUpdate()
    {
      this._IsUpdating = true;
    }

    /// <summary>
    /// Ends a batch begun with BeginUpdate and writes the header once for all parts created in
    /// between.
    /// </summary>
    [ComVisible(true)]
    public void EndUpdate()
    {
      this._IsUpdating = false;
      this.SaveHeader();
    }

    /// <summary>
    /// Serializes the header into a fresh part stream on page 0, overwriting from the first payload
    /// byte; closing that stream writes the end epilogue with the header's length.
    /// </summary>
    private void SaveHeader()
    {
      KeyedDictionary objectDictionary = this._Header.GetObjectDictionary();
      MultiStore.PartStream partStream = new MultiStore.PartStream(0, this, 0);
      Version version = Assembly.GetExecutingAssembly().GetName().Version;
      KeyedDictionary dictionary = objectDictionary;
      MultiStore.PartStream stream = partStream;
      Version forContentVersion;
      if (version.Major != 6)
      {
        forContentVersion = new Version(version.Major, 0, 0, 0);
      }
      else
      {
        forContentVersion = new Version(6, 0, 3, 0);
      }
      BinaryPersistenceIO.Save((Saveable) dictionary, (System.IO.Stream) stream, forContentVersion);
      partStream.Close();
    }

    [ComVisible(true)]
    public MultiStoreHeader Header
    {
      [ComVisible(true)] get
      {
        return this._Header;
      }
    }

    [ComVisible(true)]
    public System.IO.Stream Data
    {
      [ComVisible(true)] get
      {
        return this._Data;
      }
    }

    [ComVisible(true)]
    public PackageStoreAccessMode Mode
    {
      [ComVisible(true)] get
      {
        return this._Mode;
      }
      [ComVisible(true)] set
      {
        this._Mode = value;
      }
    }

    /// <summary>
    /// The new part takes the next free page as its first page and is registered in the header
    /// before any data is written.
    /// </summary>
    [ComVisible(true)]
    public DiffingStream CreatePart(string name)
    {
      long partStart = (long) (this._NextFreePageIndex * PAGE_SIZE);
      // Grows the stream to at least the start of the claimed page; e.g. with the free index at 3
      // the stream is extended to 12288 bytes if shorter.
      if (this._Data.Length < partStart)
        this._Data.SetLength(partStart);
      MultiStoreItemInfo multiStoreItemInfo = new MultiStoreItemInfo();
      multiStoreItemInfo.Id = this._Header.GetNextPartId();
      multiStoreItemInfo.Name = name;
      multiStoreItemInfo.FirstPage = this._NextFreePageIndex++;
      this._Header.AddItem(multiStoreItemInfo);
      if (!this._IsUpdating)
        this.SaveHeader();
      return (DiffingStream) new MultiStore.PartStream(multiStoreItemInfo.Id, this, multiStoreItemInfo.FirstPage);
    }

    /// <summary>
    /// Returns null when no part of that name is listed; otherwise opens a read stream at the
    /// part's first page.
    /// </summary>
    [ComVisible(true)]
    public DiffingStream GetPart(string name)
    {
      MultiStoreItemInfo item = this._Header.GetItem(name);
      if (item == null)
        return (DiffingStream) null;
      return (DiffingStream) new MultiStore.PartStream(item.Id, this, item.FirstPage);
    }

    /// <summary>
    /// Forward-only view of one part over the parent's stream. In write mode
    /// _CurrentAbsolutePosition counts the preamble, payload and epilogue bytes this part has
    /// written; in read mode it is the file offset on the current page. Either way, position modulo
    /// 4096 gives the offset within the current page.
    /// </summary>
    private class PartStream : DiffingStream
    {
      private int _PartId;
      private MultiStore _ParentStore;
      private int _StartPage;
      private int _CurrentPage;
      private long _CurrentAbsolutePosition;
      /// <summary>
      /// Payload bytes on the current page when reading: 4084 for a linked page, or the recorded
      /// length on the last page.
      /// </summary>
      private int _CurrentPageDataLength;
      private byte[] _ReadBuffer;
      /// <summary>
      /// Page to read after the current one, or -1 once the last page is loaded.
      /// </summary>
      private int _NextPage;

      public PartStream(int partId, MultiStore parentStore, int startPage)
      {
        this._PartId = partId;
        this._ParentStore = parentStore;
        this._StartPage = startPage;
        this._CurrentPage = startPage;
        this._CurrentAbsolutePosition = 0L;
        this._ParentStore._Data.Seek((long) startPage * PAGE_SIZE, SeekOrigin.Begin);
        // Write mode stamps the part id into the preamble and leaves the position just past it;
        // read mode loads the start page so Read can copy from the buffer.
        if (this._ParentStore._Mode == PackageStoreAccessMode.Write)
        {
          this._ParentStore._Data.Write(BitConverter.GetBytes(partId), 0, 4);
          this._CurrentAbsolutePosition = 4L;
        }
        else
        {
          this._ReadBuffer = new byte[PAGE_SIZE];
          this._CurrentAbsolutePosition = 0L;
          this.ReadPage(this._StartPage);
        }
      }

      /// <summary>
      /// Moves the shared stream to this part's current page and offset, skipping the seek when
      /// already there; needed because other parts or the header may have moved the shared stream
      /// in between.
      /// </summary>
      private void SeekToAbsoluteLocation()
      {
        int offsetInPage = (int) (this._CurrentAbsolutePosition % PAGE_SIZE);
        long filePosition = (long) this._CurrentPage * PAGE_SIZE + (long) offsetInPage;
        if (this._ParentStore._Data.Position == filePosition)
          return;
        this._ParentStore._Data.Seek(filePosition, SeekOrigin.Begin);
      }

      private void ReadNextPage()
      {
        this.ReadPage(this._NextPage);
      }

      /// <summary>
      /// Loads a whole page into the buffer and decodes its epilogue. A NextPage link must point to
      /// a higher page, which keeps the chain moving forward and rules out loops; an EndLocation
      /// length must lie between 0 and 4084. Anything else, including a negative page, throws.
      /// </summary>
      private void ReadPage(int page)
      {
        if (page < 0)
          throw new Exception("Malformed Epilogue");
        long offset = (long) page * PAGE_SIZE;
        if (this._ParentStore._Data.Position != offset)
          this._ParentStore._Data.Seek(offset, SeekOrigin.Begin);
        this._ParentStore._Data.Read(this._ReadBuffer, 0, PAGE_SIZE);
        this._CurrentPage = page;
        // Puts the position just past the preamble, so the first payload byte is at buffer offset
        // 4.
        this._CurrentAbsolutePosition = (long) page * PAGE_SIZE + 4L;
        MultiStore.EpilogueTag epilogueTag = (MultiStore.EpilogueTag) BitConverter.ToInt32(this._ReadBuffer, 4088);
        int epilogueValue = BitConverter.ToInt32(this._ReadBuffer, 4092);
        switch (epilogueTag)
        {
          case MultiStore.EpilogueTag.NextPage:
            if (epilogueValue <= page)
              throw new Exception("Malformed Epilogue");
            this._CurrentPageDataLength = PAGE_PAYLOAD;
            this._NextPage = epilogueValue;
            break;
          case MultiStore.EpilogueTag.EndLocation:
            if (epilogueValue < 0 || epilogueValue > PAGE_PAYLOAD)
              throw new Exception("Malformed Epilogue");
            this._CurrentPageDataLength = epilogueValue;
            this._NextPage = -1;
            break;
          default:
            throw new Exception("Malformed Epilogue");
        }
      }

      [ComVisible(true)]
      public override bool CanRead
      {
        [ComVisible(true)] get
        {
          if (this._ParentStore.Mode != PackageStoreAccessMode.Read)
            return this._ParentStore.Mode == PackageStoreAccessMode.ReadWrite;
          return true;
        }
      }

      [ComVisible(true)]
      public override bool CanSeek
      {
        [ComVisible(true)] get
        {
          return false;
        }
      }

      [ComVisible(true)]
      public override bool CanWrite
      {
        [ComVisible(true)] get
        {
          if (this._ParentStore.Mode != PackageStoreAccessMode.Write)
            return this._ParentStore.Mode == PackageStoreAccessMode.ReadWrite;
          return true;
        }
      }

      [ComVisible(true)]
      public override void Flush()
      {
        this._ParentStore._Data.Flush();
      }

      [ComVisible(true)]
      public override long Length
      {
        [ComVisible(true)] get
        {
          throw new Exception("The method or operation is not implemented.");
        }
      }

      [ComVisible(true)]
      public override long Position
      {
        [ComVisible(true)] get
        {
          throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(true)] set
        {
          throw new Exception("The method or operation is not implemented.");
        }
      }

      /// <summary>
      /// Copies from the buffered page and recurses onto the next page when the request reaches the
      /// end of this page's payload. bytesLeftOnPage adds back the preamble: with 4084 payload
      /// bytes and the position at offset 4 it is 4084; at offset 100 it is 3988.
      /// </summary>
      [ComVisible(true)]
      public override int Read(byte[] buffer, int offset, int count)
      {
        int offsetInPage = (int) (this._CurrentAbsolutePosition % PAGE_SIZE);
        int bytesLeftOnPage = this._CurrentPageDataLength - offsetInPage + 4;
        if (count >= bytesLeftOnPage)
        {
          Array.Copy(this._ReadBuffer, offsetInPage, buffer, offset, bytesLeftOnPage);
          this._CurrentAbsolutePosition = this._CurrentAbsolutePosition + (long) bytesLeftOnPage;
          // On the last page the read stops short and returns only what remained, which is 0 once
          // the part is exhausted.
          if (this._NextPage < 0)
            return bytesLeftOnPage;
          this.ReadNextPage();
          int bytesRead = bytesLeftOnPage + this.Read(buffer, offset + bytesLeftOnPage, count - bytesLeftOnPage);
          base.Read(buffer, offset, bytesRead);
          return bytesRead;
        }
        this._CurrentAbsolutePosition = this._CurrentAbsolutePosition + (long) count;
        Array.Copy(this._ReadBuffer, offsetInPage, buffer, offset, count);
        base.Read(buffer, offset, count);
        return count;
      }

      /// <summary>
      /// Only rewinding to the start is supported; it reloads the start page and puts the position
      /// just after its preamble.
      /// </summary>
      [ComVisible(true)]
      public override long Seek(long offset, SeekOrigin origin)
      {
        if (offset == 0L && origin == SeekOrigin.Begin)
        {
          this._CurrentPage = this._StartPage;
          this.ReadPage(this._StartPage);
          return 0L;
        }
        throw new Exception(string.Format("The method or operation is not implemented. Resquested offset {0} from {1}", (object) offset, (object) origin));
      }

      [ComVisible(true)]
      public override void SetLength(long value)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      /// <summary>
      /// Writes as much as fits before the epilogue at offset 4088, then, if bytes remain, links
      /// this page to the next free page and continues there by recursion. Example: at offset 4000
      /// a 200-byte write puts 88 bytes here, writes the epilogue, claims a page and writes the
      /// other 112 after its preamble. A write that exactly fills the page adds no epilogue yet;
      /// the next Write finds no room and chains then.
      /// </summary>
      [ComVisible(true)]
      public override void Write(byte[] buffer, int offset, int count)
      {
        int offsetInPage = (int) (this._CurrentAbsolutePosition % PAGE_SIZE);
        int roomOnPage = 4088 - offsetInPage;
        int bytesOnPage = Math.Min(roomOnPage, count);
        this.SeekToAbsoluteLocation();
        this._ParentStore._Data.Write(buffer, offset, bytesOnPage);
        base.Write(buffer, offset, bytesOnPage);
        this._CurrentAbsolutePosition = this._CurrentAbsolutePosition + (long) bytesOnPage;
        if (count <= roomOnPage)
          return;
        this.WritePageEpilogue();
        this.StartNewPage();
        this.Write(buffer, offset + bytesOnPage, count - bytesOnPage);
      }

      /// <summary>
      /// Claims the next free page and writes this part's id as its preamble; WritePageEpilogue
      /// must run first so the link it writes names this same page.
      /// </summary>
      private void StartNewPage()
      {
        this._CurrentPage = this._ParentStore._NextFreePageIndex++;
        this.SeekToAbsoluteLocation();
        this._ParentStore._Data.Write(BitConverter.GetBytes(this._PartId), 0, 4);
        this._CurrentAbsolutePosition = this._CurrentAbsolutePosition + 4L;
      }

      /// <summary>
      /// Writes tag 1 (NextPage) and the next free page index into the last 8 bytes of the current
      /// page, lifting the position to the page boundary; the returned index is the page
      /// StartNewPage will claim.
      /// </summary>
      private int WritePageEpilogue()
      {
        int nextFreePageIndex = this._ParentStore._NextFreePageIndex;
        this.SeekToAbsoluteLocation();
        this._ParentStore._Data.Write(BitConverter.GetBytes(1), 0, 4);
        this._ParentStore._Data.Write(BitConverter.GetBytes(nextFreePageIndex), 0, 4);
        this._CurrentAbsolutePosition = this._CurrentAbsolutePosition + 8L;
        return nextFreePageIndex;
      }

      /// <summary>
      /// In write mode, ends the part by writing tag 2 (EndLocation) and the payload length into
      /// the current page's epilogue. Example: 100 bytes on page 3 leave the offset at 104, so the
      /// length is 100 and the epilogue goes at 16376. A shorter stream is first extended so the
      /// 8-byte write ends exactly at 16384.
      /// </summary>
      [ComVisible(true)]
      public override void Close()
      {
        if (this._ParentStore._Mode == PackageStoreAccessMode.Write)
        {
          int payloadLength = (int) (this._CurrentAbsolutePosition % PAGE_SIZE) - 4;
          long position = (long) ((this._CurrentPage + 1) * PAGE_SIZE);
          if (this._ParentStore._Data.Length < position)
          {
            this._ParentStore._Data.SetLength(position - 8L);
            this._ParentStore._Data.Seek(position - 8L, SeekOrigin.Begin);
          }
          else
            this._ParentStore._Data.Seek(position - 8L, SeekOrigin.Begin);
          this._ParentStore._Data.Write(BitConverter.GetBytes(2), 0, 4);
          this._ParentStore._Data.Write(BitConverter.GetBytes(payloadLength), 0, 4);
        }
        base.Close();
      }
    }

    /// <summary>
    /// Tag values stored in the first 4 bytes of a page epilogue; WritePageEpilogue and Close write
    /// them as the literal numbers 1 and 2.
    /// </summary>
    private enum EpilogueTag
    {
      [ComVisible(true)] NextPage = 1,
      [ComVisible(true)] EndLocation = 2,
    }
  }
}
