/*
 * Declares an empty class that holds no state and has only a parameterless constructor.
 */
namespace RalvaTix.Interface
{
    public class HibernateParameters
    {
        public HibernateParameters()
        {

        }
    }
}
