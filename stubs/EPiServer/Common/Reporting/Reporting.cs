// Stand-in for the community host library (EPiServer.Common.Reporting): abuse reports on entities.
using System;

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
            throw new NotImplementedException();
        }
    }
}
