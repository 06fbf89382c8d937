using System;
using System.Windows.Forms;
using Initializer;
using Xunit;

namespace Tests.Initializer
{
    public class MainFormTests
    {
        [Theory]
        [InlineData("InitDBRadio", typeof(InitializerForm))]
        [InlineData("updateDBRadio", typeof(UpdatorForm))]
        [InlineData("ConnStrRadio", typeof(ConnStringForm))]
        [InlineData(null, typeof(FileGroupForm))]
        public void OkOpensTheScreenTheCheckedRadioNames(string radio, Type screen)
        {
            using (var main = new MainForm())
            {
                main.Show();
                // Showing the form focuses, and so checks, the first radio: start from none.
                Forms.Field<RadioButton>(main, "InitDBRadio").Checked = false;
                if (radio != null)
                {
                    Forms.Field<RadioButton>(main, radio).Checked = true;
                }

                var opened = Forms.Answer(() => Forms.Call(main, "OKButton_Click", main, EventArgs.Empty),
                    f => { f.Close(); return true; });

                Assert.Equal(new[] { screen }, opened);
            }
        }
    }
}
