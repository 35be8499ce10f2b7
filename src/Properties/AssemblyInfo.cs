using System.Runtime.CompilerServices;

// The tests replace the message-box and help seams and point Options at their own file.
[assembly: InternalsVisibleTo("Quest.JobManagement.UI.Tests")]
