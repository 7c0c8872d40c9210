/*
 * Carries a single user name string, which is null until it is set.
 */
namespace ADS
{
    class User
    {
        public string UserName { get; set; }
    }
}
