namespace Shared
{
    /// <summary>
    /// One entry of the "dbs" claim: the database name and its encrypted connection string.
    /// </summary>
    public class VelvotoDatabaseClaim
    {
        public string Id { get; set; }
        public string Key { get; set; }
    }
}
