/*
 * Holds one loading hint of up to three pages, each with a subtitle, a description and an image.
 * The constructor copies raw LoadingHintData and prefixes only the title. The getters take a
 * zero-based page index and add the localization key prefix or the image folder prefix at read
 * time, so the stored values stay as the data gives them.
 */
using Game;

namespace UserInterface.Bridges.Lore.VO
{
    public class LoadingHintVO : VariableObject
    {
        private const string _textPrefix = "loadingHints.";
        private const string _imgPathPrefix = "loadingHints/";

        public string Id { get; set; }
        public LoadingHintType Type { get; set; }
        public string TitleStrId { get; set; }

        public string SubTitle1 { get; set; }
        public string SubTitle2 { get; set; }
        public string SubTitle3 { get; set; }

        public string SubDesc1 { get; set; }
        public string SubDesc2 { get; set; }
        public string SubDesc3 { get; set; }

        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }

        /// <summary>
        /// A null data argument leaves every string null and Type at its default, which is what
        /// callers get when a hint lookup fails.
        /// </summary>
        public LoadingHintVO(LoadingHintData data = null)
        {
            if (data != null)
            {
                Id = data.Id;
                Type = data.LoadingHintType;
                TitleStrId = _textPrefix + data.Title;
                
                SubTitle1 = data.SubTitle1;
                SubTitle2 = data.SubTitle2;
                SubTitle3 = data.SubTitle3;
                
                SubDesc1 = data.SubDesc1;
                SubDesc2 = data.SubDesc2;
                SubDesc3 = data.SubDesc3;
                
                Image1 = data.Image1;
                Image2 = data.Image2;
                Image3 = data.Image3;
            }
        }

        /// <summary>
        /// Counts pages by the highest numbered slot that has any non-empty field, not by how many
        /// slots are filled; e.g. only Image2 set gives 2 even though slot 1 is empty.
        /// </summary>
        public int GetHintCount()
        {
            if (!string.IsNullOrEmpty(SubTitle3) || !string.IsNullOrEmpty(SubDesc3) || !string.IsNullOrEmpty(Image3))
            {
                return 3;
            }

            if (!string.IsNullOrEmpty(SubTitle2) || !string.IsNullOrEmpty(SubDesc2) || !string.IsNullOrEmpty(Image2))
            {
                return 2;
            }

            if (!string.IsNullOrEmpty(SubTitle1) || !string.IsNullOrEmpty(SubDesc1) || !string.IsNullOrEmpty(Image1))
            {
                return 1;
            }

            return 0;
        }

        public string GetSubTitle(int itemIndex)
        {
            switch (itemIndex)
            {
                case 0:
                    // An unset subtitle returns an empty string instead of the bare prefix.
                    return !string.IsNullOrEmpty(SubTitle1) ? _textPrefix + SubTitle1 : "";
                case 1:
                    return !string.IsNullOrEmpty(SubTitle2) ? _textPrefix + SubTitle2 : "";
                case 2:
                    return !string.IsNullOrEmpty(SubTitle3) ? _textPrefix + SubTitle3 : "";
                default:
                    return "";
            }
        }

        public string GetText(int itemIndex)
        {
            switch (itemIndex)
            {
                case 0:
                    // Unlike GetSubTitle, there is no empty check here: a null SubDesc1 yields
                    // just loadingHints., since concatenation treats null as empty.
                    return _textPrefix + SubDesc1;
                case 1:
                    return _textPrefix + SubDesc2;
                case 2:
                    return _textPrefix + SubDesc3;
                default:
                    return "";
            }
        }

        public string GetImagePath(int itemIndex)
        {
            switch (itemIndex)
            {
                case 0:
                    // The folder prefix is always added, so a missing image becomes the bare
                    // loadingHints/ path.
                    return _imgPathPrefix + Image1;
                case 1:
                    return _imgPathPrefix + Image2;
                case 2:
                    return _imgPathPrefix + Image3;
                default:
                    return "";
            }
        }
    }
}
