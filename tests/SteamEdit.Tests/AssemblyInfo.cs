// SteamData and Settings are static, and WinForms wants one UI thread: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
