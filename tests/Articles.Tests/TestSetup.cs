// The WinForms tests share Mono's one X11 driver: run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
