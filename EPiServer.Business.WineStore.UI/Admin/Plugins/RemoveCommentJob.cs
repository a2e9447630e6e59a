/*
 * Tries to remove every comment that fails the IsAvailable check, as a scheduled job, and reports
 * how many removals succeeded. Execute builds a comment query, filters its results in memory,
 * removes each matching comment on its own, logs any comment that cannot be removed, and returns a
 * translated summary.
 */
using System;
using System.Linq;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Common.Comments;
using EPiServer.Common.Queries;
using EPiServer.Core;
using EPiServer.PlugIn;
using log4net;

namespace EPiServer.Business.WineStore.UI.Admin.Plugins
{
    /// <summary>
    /// A scheduled job for removing invalid comments.
    /// </summary>
    [ScheduledPlugIn(DisplayName = "Remove Invalid Comments", Description = "A scheduled job for removing invalid comments.", LanguagePath = "/WineStore/admin/plugins/removecommentjob")]
    public class RemoveCommentJob
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RemoveCommentJob));

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public static string Execute()
        {
            // Both strings are format templates: the success message gets the removed count as
            // {0}, and the failure message gets the comment ID.
            var recordsRemovedMessage = LanguageManager.Instance.Translate("/WineStore/admin/plugins/removecommentjob/successmessage");
            var failedMessage = LanguageManager.Instance.Translate("/WineStore/admin/plugins/removecommentjob/failedmessage");
            var counter = 0;
            var allCommentsQuery = CreateGetAllCommentsQuery();
            // The availability filter runs in memory on the query result, and lazily as the loop
            // enumerates.
            var unavailableComments = CommentHandler.Instance.GetQueryResult(allCommentsQuery).Where(comment => !comment.IsAvailable());
            foreach (var comment in unavailableComments)
            {
                // Each removal has its own try block, so one failure does not stop the rest, and
                // the counter only rises on success. For example, with five unavailable comments
                // and one throwing, the summary reports 4.
                try
                {
                    CommentHandler.Instance.RemoveComment(comment);
                    counter += 1;
                }
                catch (Exception exception)
                {
                    Logger.Error(string.Format(failedMessage, comment.ID), exception);
                }
            }

            return string.Format(recordsRemovedMessage, counter);
        }

        /// <summary>
        /// Creates the CommentQuery
        /// </summary>
        private static CommentQuery CreateGetAllCommentsQuery()
        {
            // The query sets only a new, empty DateTimeCriterion on Created and no other filters.
            return new CommentQuery { Created = new DateTimeCriterion() };
        }
    }
}
