/*
 * Entity Framework context that exposes ads, users and user-ad links as queryable sets, using the
 * connection string configured under the name passed to the base constructor.
 */
namespace ads.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class Database1Entities8 : DbContext
    {
        public Database1Entities8()
            : base("name=Database1Entities8")
        {
        }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // This stops Code First from building the model, so the context only works when the
            // model comes from mapping metadata referenced by the named connection string.
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<ad> ads { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<userAd> userAds { get; set; }
    }
}
