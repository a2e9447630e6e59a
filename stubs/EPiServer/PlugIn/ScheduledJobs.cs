// Stand-in for the CMS host's scheduler admin page (EPiServer.PlugIn): lists the [ScheduledPlugIn] jobs and runs one on demand.
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;

namespace EPiServer.PlugIn
{
    /// <summary>
    /// Admin page (web.config handler /Admin/ScheduledJobs.axd), for the role Administrators only (others get 401, which
    /// forms authentication turns into the login page). GET lists the jobs of the application's assemblies: classes with
    /// [ScheduledPlugIn] and a static string Execute(); a POST with job=type name runs that job and shows its message.
    /// </summary>
    public class ScheduledJobHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (!context.User.Identity.IsAuthenticated || !context.User.IsInRole("Administrators"))
            {
                context.Response.StatusCode = 401;
                return;
            }
            var jobs = BuildManager.GetReferencedAssemblies().Cast<Assembly>().SelectMany(a => a.GetTypes())
                .Where(t => t.IsDefined(typeof(ScheduledPlugInAttribute), false) && t.GetMethod("Execute", Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName).ToList();
            var page = context.Response.Output;
            page.Write("<!DOCTYPE html><html><head><title>Scheduled jobs</title></head><body><h1>Scheduled jobs</h1>");
            var name = context.Request.HttpMethod == "POST" ? context.Request.Form["job"] : null;
            var job = jobs.FirstOrDefault(t => t.FullName == name);
            if (name != null)
            {
                context.Response.StatusCode = job == null ? 404 : 200;
                page.Write("<p id=\"result\">{0}</p>", HttpUtility.HtmlEncode(job == null ? "No scheduled job " + name + "." : (string)job.GetMethod("Execute", Type.EmptyTypes).Invoke(null, null)));
            }
            foreach (var type in jobs)
            {
                var info = (ScheduledPlugInAttribute)type.GetCustomAttributes(typeof(ScheduledPlugInAttribute), false)[0];
                page.Write("<form method=\"post\"><h2>{0}</h2><p>{1}</p><input type=\"hidden\" name=\"job\" value=\"{2}\" /><input type=\"submit\" value=\"Run\" /></form>",
                    HttpUtility.HtmlEncode(info.DisplayName), HttpUtility.HtmlEncode(info.Description), HttpUtility.HtmlAttributeEncode(type.FullName));
            }
            page.Write("</body></html>");
        }
    }
}
