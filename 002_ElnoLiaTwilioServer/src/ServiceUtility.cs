/*
 * Turns service XML into typed objects with XmlSerializer. DeserializeFromXmlDocument copies the
 * document into a memory stream and deserializes from it. For paged list types it rewinds the same
 * stream a second time so FixPagedListFromXmlReader can copy the page attributes onto the result
 * through reflection. DeserializeFromXmlReader strips a TwilioResponse wrapper when one is
 * present, so the serializer sees the inner element as the root.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.IO;


namespace ElnoLia.TwilioServer {
  /*!
      <summary>
          For internal use only
      </summary>
  */
  public sealed class ServiceUtility {

    /*!
        <summary>
            Used to deserialize objects from XML responses
        </summary>
    */
    private ServiceUtility() {
    }

    public static Object DeserializeFromXmlDocument(XmlDocument xdoc, Type returnType) {

      //Create an XmlReader for deserialization
      MemoryStream xmlMS = new MemoryStream();
      // Default writer and reader settings leave the stream open on Close, which is what lets the
      // stream be rewound and read again below.
      XmlWriter w = XmlWriter.Create(xmlMS);
      xdoc.WriteContentTo(w);
      w.Flush();
      w.Close();

      xmlMS.Position = 0;
      XmlReader xdr = XmlReader.Create(xmlMS);
      // Passed by ref because the callee may swap in a subtree reader; the Close below then closes
      // whichever reader was used.
      Object returnValue = DeserializeFromXmlReader(ref xdr, returnType);
      xdr.Close();

      // Checks only the immediate base type's name.
      if (returnType.BaseType.Name.Contains("PagedList")) {
        // the xml format is not properly read for PagedLists.  The
        // items in the list are retrieved properly, but the page attributes
        // need to be manually reset in the returned object.

        xmlMS.Position = 0;
        XmlReader xdr2 = XmlReader.Create(xmlMS);

        FixPagedListFromXmlReader(ref returnValue, ref xdr2, returnType);
      }
      xmlMS.Close();

      return returnValue;
    }

    public static Object DeserializeFromXmlReader(ref XmlReader xdr, Type returnType) {
      XmlSerializer xmlSerial = new XmlSerializer(returnType);

      xdr.MoveToContent();
      // For a TwilioResponse root wrapping a Call element, Read moves to the Call element and
      // ReadSubtree limits the serializer to it. Any other root is deserialized as is.
      if (xdr.Name == "TwilioResponse") {
        xdr.Read();
        xdr = xdr.ReadSubtree();
        return xmlSerial.Deserialize(xdr);
      }
      else {
        return xmlSerial.Deserialize(xdr);
      }
    }

    private static void FixPagedListFromXmlReader(ref Object pagedList, ref XmlReader xdr, Type returnType) {

      xdr.MoveToContent();
      // Steps from the root to its first child, the list element that carries the paging numbers;
      // this reads the list as sitting inside a wrapper root.
      xdr.Read();
      xdr.MoveToFirstAttribute();

      //this is the Page index
      int pageIndex = int.Parse(xdr.GetAttribute("page"));
      // Each int.Parse here and above throws if its attribute is missing or is not whole-number
      // text, so a response without paging data fails here.
      int numPages = int.Parse(xdr.GetAttribute("numpages"));
      int pageSize = int.Parse(xdr.GetAttribute("pagesize"));
      int itemCount = int.Parse(xdr.GetAttribute("total"));
      int startIndex = int.Parse(xdr.GetAttribute("start"));
      int endIndex = int.Parse(xdr.GetAttribute("end"));
      xdr.Close();

      // Property names are matched exactly, and properties the type lacks are simply not set. For
      // page 2 of 5, Page is set to 2 and PageCount to 5.
      foreach (var p in returnType.GetProperties()) {
        switch (p.Name) {
          case "Page":
            p.SetValue(pagedList, pageIndex, null);
            break;
          case "PageCount":
            p.SetValue(pagedList, numPages, null);
            break;
          case "PageSize":
            p.SetValue(pagedList, pageSize, null);
            break;
          case "ItemCount":
            p.SetValue(pagedList, itemCount, null);
            break;
          case "StartIndex":
            p.SetValue(pagedList, startIndex, null);
            break;
          case "EndIndex":
            p.SetValue(pagedList, endIndex, null);
            break;
        }
      }
    }
  }
}
