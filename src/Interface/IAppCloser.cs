/*
 * Declares a single operation, CloseApp, with no arguments and no result.
 */
namespace TORDAFEN.Interface
{
    public interface IAppCloser
    {
        void CloseApp();
    }
}
