/*
 * Carries one generated report's text content, its length and its file name, under a fixed title.
 */
namespace DalveVan.Models
{
  public class TrueUpReportData
  {
    public TrueUpReportData() { }
    public string Content { get; set; }
    public int ContentLength { get; set; }
    public string FileName { get; set; }
    public string Title { get { return "PelreZa User True-up Report"; } }
  }
}
