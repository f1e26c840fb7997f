// Lets the test project reach the proxy's internal entry points (ProxyHost and the like).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Articles.Tests")]
