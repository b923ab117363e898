namespace MjpegProcessor
{
    internal static class Extensions
    {
        //finds the byte-position of the search applied to the buff
        public static int Find(this byte[] buff, byte[] search)
        {
            //iterates through the array
            for (var i = 0; i <= buff.Length - search.Length; i++)
            {
                //cheks if the first byte is the same as the search
                if (buff[i] != search[0]) continue;

                //iterates through the search
                var j = 1;
                // Starts at 1 because byte 0 of search has already matched.
                for (; j < search.Length; j++)
                {
                    //breaks if it is not the search
                    if (buff[i + j] != search[j])
                        break;
                }

                //returns start of search
                if (j == search.Length)
                    return i;
            }

            // Also the result when search is longer than buff. An empty search throws on
            // search[0], so search needs at least one byte.
            return -1;
        }
    }
}
