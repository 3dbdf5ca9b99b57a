/*
 * Empty model class with a parameterless constructor and no state.
 */
namespace TORDAFEN.Model
{
    class AppAboutModel
    {
        public AppAboutModel()
        {
        }
    }
}
