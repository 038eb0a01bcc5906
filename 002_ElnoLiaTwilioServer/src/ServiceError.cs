namespace ElnoLia.TwilioServer
{
    public enum ServiceError
    {
        NotAuthorized,  // assume unauthorised for bad auth token
        NotFound,       // assume not found for bad account id
        BadRequest,     // assume bad for missing required fields
        ServerError,    // assume server for server error on list
    }
}
