/*
 * Outcome codes with explicit values 0 to 8, where Error is 0, so a default or unset value reads
 * as Error.
 */
namespace ADS
{
    public enum StatusCodeEnum
    {
        Error = 0,
        Success = 1,
        UnsuccessfulAuthentication = 2,
        DataNotFoundInDatabase = 3,
        ChangeNotAllowed = 4,
        DataAlreadyExist = 5,
        UploadFailed = 6,
        UserInactive = 7,
        DeleteNotSuccessful = 8
    }
}
