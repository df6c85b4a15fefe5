/*
 * Carries the result of loading a page: its address, an error flag, a title and a spotlight
 * description.
 */
namespace Gardaria.GarbeVex.Common
{
    public class PageLoadInfo
    {
        public PageLoadInfo()
        { }

        public string Url { get; set; }
        public bool IsError { get; set; }
        public string Title { get; set; }
        public string SpotlightDescription { get; set; }
    }
}
