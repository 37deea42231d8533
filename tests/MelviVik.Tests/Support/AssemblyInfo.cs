using Xunit;

// Dialogs are answered from a Windows Forms timer on the test's own thread: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
