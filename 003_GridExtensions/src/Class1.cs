/*
 * Public class with no members beyond an empty constructor.
 */
using System.Windows.Forms;

namespace GridExtensions
{
    public class Class1
    {
        public Class1()
        {
            
        }

    }

}
