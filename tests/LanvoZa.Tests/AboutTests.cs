/*
 * Checks that the About dialog shows the texts held in Options, and that switching the comments
 * and legal sections off hides their panels and makes the dialog 212 pixels shorter than with both
 * sections shown.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace SelsaRen.Package.Tests
{
    public class AboutTests : IDisposable
    {
        public void Dispose()
        {
            Private.RunFinalizers();
        }

        [Fact]
        public void AboutShowsTheOptionsTexts()
        {
            using (var about = new About())
            {
                Assert.Equal("About " + Options.AppName, about.Text);
                Assert.Equal(Options.AppName, Private.Get<Label>(about, "lblAppName").Text);
                Assert.Equal("Author: " + Options.Author, Private.Get<Label>(about, "lblAuthor").Text);
                Assert.Equal(Options.Copyright, Private.Get<Label>(about, "lblCopyright").Text);
                Assert.Equal(Options.Comments, Private.Get<TextBox>(about, "txtComments").Text);
                Assert.Equal(Options.Legal, Private.Get<Label>(about, "lblLegal").Text);
            }
        }

        [Fact]
        public void SectionsSwitchedOffAreHiddenAndTheDialogShrinks()
        {
            int fullHeight;
            // The height with both sections shown is measured before the flags change and serves
            // as the baseline.
            using (var about = new About())
                fullHeight = about.Height;

            // These Options flags are static, so the finally block turns them back on for the
            // tests that follow.
            Options.IsComments = false;
            Options.IsLegal = false;
            try
            {
                using (var about = new About())
                {
                    Assert.False(Private.Get<Panel>(about, "pnlComments").Visible);
                    Assert.False(Private.Get<Panel>(about, "pnlLegal").Visible);
                    Assert.Equal(fullHeight - 212, about.Height);
                }
            }
            finally
            {
                Options.IsComments = true;
                Options.IsLegal = true;
            }
        }
    }
}
