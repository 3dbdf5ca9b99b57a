/*
 * Declares a nested Merk type pairing an integer MerkID with a MerkNaam string.
 */
namespace TORDAFEN.Class
{
    internal class MerkenData
    {
        public class Merk
        {
            public int MerkID {  get; set; }
            public string MerkNaam { get; set; }
        }

        public void LoadDataTable()
        {
                
        }
    }
}
