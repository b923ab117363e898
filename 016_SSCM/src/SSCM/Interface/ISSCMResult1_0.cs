/*
 * Read-only result of an SSCM call: a success flag, an error code and description, a command
 * identifier and a path.
 */
namespace SSCM.Interface
{
    public interface ISSCMResult1_0
    {
        bool Success
        {
            get;
        }

        int ErrorCode
        {
            get;
        }

        string ErrorDescription
        {
            get;
        }

        string CommandId
        {
            get;
        }

        string Path
        {
            get;
        }
    }
}
