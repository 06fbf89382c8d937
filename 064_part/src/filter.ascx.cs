/*
 * Lets a user build a list of filter words, shown with a title, a description and an apply
 * checkbox. The setters only store values in fields, and Page_Load copies those into the controls
 * on the first request only, so they must be set before the control loads. After that, the Apply
 * and Words getters read the live controls instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Domain_Filter : System.Web.UI.UserControl 
{
    private string _title = "";
    private string _description = "";

    private bool _apply = false;
    private string _words = "";

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
        set
        {
            _description = value;
        }
    }

    public bool Apply
    {
        get
        {
            // The getter reads the checkbox each time, so the user's choice replaces any value set
            // earlier.
            _apply = ApplyCheckBox.Checked; 
            return _apply;
        }
        set
        {
            _apply = value;
        }
    }

    public string Words 
    {        
        get
        {            
            // The string is rebuilt from the list, with a semicolon after each item: "red" and
            // "blue" give "red;blue;".
            _words = "";
            foreach (ListItem item in WordListBox.Items)
            {
                _words += item.Text + ";";
            }            
            return _words;
        }
        set
        {
            _words = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            TitleLabel.Text = _title;
            DescLabel.Text = _description;
            ApplyCheckBox.Checked = _apply;

            foreach (string word in _words.Split(';'))
            {
                // This skips empty pieces, such as the one after a trailing semicolon.
                if (word != "")
                {
                    WordListBox.Items.Add(new ListItem(word));
                }
            }
        }
    }

    protected void AddButton_Click(object sender, EventArgs e)
    {
        // Empty input and exact-text duplicates are ignored, and the textbox is cleared only when
        // a word is added.
        if ((WordTextBox.Text != "") && (WordListBox.Items.FindByText(WordTextBox.Text) == null))
        {
            WordListBox.Items.Add(new ListItem(WordTextBox.Text));
            WordTextBox.Text = "";
        }
    }
    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is selected.
        if (WordListBox.SelectedIndex != -1)
        {
            WordListBox.Items.RemoveAt(WordListBox.SelectedIndex); 
        }
    }
}
