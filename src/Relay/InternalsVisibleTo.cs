// The tests run the crawl job, an internal class, the way the task page runs it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Articles.Tests")]
