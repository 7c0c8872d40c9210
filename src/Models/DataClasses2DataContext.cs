/*
 * Entity Framework context for the ads, users, categories, subcategories, feedback and regions
 * tables.
 */
using System.Data.Entity;

namespace Ads.Models
{
    public class DataClasses2DataContext : DbContext
    {
        static DataClasses2DataContext()
        {
            // A null initializer means Entity Framework never creates or checks the schema, so the
            // tables must already exist, for example from Global.asax's script.
            Database.SetInitializer<DataClasses2DataContext>(null);
        }

        /// <summary>
        /// The "name=" form requires a connection string of that name in the configuration file.
        /// </summary>
        public DataClasses2DataContext()
            : base("name=DataClasses2DataContext")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // A subcategory may have no category; CatID is the foreign key, and
            // Category.SubCategories is the other side of the link.
            modelBuilder.Entity<SubCategory>().HasOptional(sc => sc.Category).WithMany(c => c.SubCategories).HasForeignKey(sc => sc.CatID);
        }

        public DbSet<Ad> Ads { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<SubCategory> SubCategories { get; set; }
        public DbSet<Feedback> Feedbacks { get; set; }
        public DbSet<Region> Regions { get; set; }
    }
}
