// Stand-in for the community host library (EPiServer.Common.Reporting): abuse reports on entities.
using System;
using System.Globalization;

namespace EPiServer.Common.Reporting
{
    public interface IReportableEntity : IEntity
    {
    }

    public class Report
    {
        public Report(IReportableEntity reportedEntity, IAuthor author, string description)
        {
            ReportedEntity = reportedEntity;
            Author = author;
            Description = description;
        }

        public IReportableEntity ReportedEntity { get; private set; }
        public IAuthor Author { get; private set; }
        public string Description { get; private set; }
    }

    /// <summary>Reports on stored comments, kept in the CommunityReport table.</summary>
    public class ReportHandler
    {
        private static readonly ReportHandler _instance = new ReportHandler();

        protected ReportHandler()
        {
        }

        public static ReportHandler Instance
        {
            get { return _instance; }
        }

        /// <summary>Stores the report; returns the stored report.</summary>
        public virtual Report AddReport(Report report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            if (report.ReportedEntity == null || report.ReportedEntity.ID <= 0)
            {
                throw new ArgumentException("Only stored entities can be reported.", "report");
            }
            if (report.Author == null)
            {
                throw new ArgumentException("The report has no author.", "report");
            }
            CommunityData.Execute(
                "INSERT INTO CommunityReport (CommentId, AuthorName, AuthorEmail, Description, Created) " +
                "VALUES (@CommentId, @AuthorName, @AuthorEmail, @Description, @Created)",
                CommunityData.Parameter("CommentId", report.ReportedEntity.ID),
                CommunityData.Parameter("AuthorName", CommunityData.NameOf(report.Author) ?? string.Empty),
                CommunityData.Parameter("AuthorEmail", report.Author.Email ?? string.Empty),
                CommunityData.Parameter("Description", report.Description),
                CommunityData.Parameter("Created", DateTime.Now));
            return report;
        }

        /// <summary>Number of reports filed on the entity.</summary>
        internal int CountReports(IReportableEntity entity)
        {
            var table = CommunityData.Table("SELECT COUNT(*) FROM CommunityReport WHERE CommentId = @CommentId",
                CommunityData.Parameter("CommentId", entity.ID));
            return Convert.ToInt32(table.Rows[0][0], CultureInfo.InvariantCulture);
        }
    }
}
