namespace Nsb.Classes
{
    public static class Uri
    {
        /// <summary>
        /// The two parts joined with one slash.
        /// </summary>
        public static string Join(string a, string b)
        {
            return a.TrimEnd('/') + "/" + b.TrimStart('/');
        }
    }
}
