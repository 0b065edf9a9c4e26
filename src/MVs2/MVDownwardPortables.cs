/*
 * Declares a class with no fields and a constructor that does nothing.
 */
namespace MVs2
{
    public class MVDownwardPortables
    {
        public MVDownwardPortables()
        {

        }
    }

} // namespace MVs2
