namespace Model
{
    public class RootSection : SectionHeader
    {
        /// <summary>
        /// Gets `FileStructSize` of thir members including base classes!
        /// </summary>
        public static int GetFileStructSize()
        {
            // Fixed byte size of the root record on file, inherited members included.
            return 20;
        }
    }
}
