using System;

namespace WelneLix
{
    public static class GMailStorage
    {
        // Date text for folder names (the Google token store is kept per day)
        public static string on_dateToStr(DateTime date)
        {
            return date.ToString("yyyyMMdd");
        }
    }
}
