using System.ComponentModel;
namespace __XamlGeneratedCode__
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Resources\\Styles\\Styles.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public partial class __Type13D2A2E44EC584DC: global::Microsoft.Maui.Controls.ResourceDictionary
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __Type13D2A2E44EC584DC()
        {
            // Fills this dictionary from Styles.xaml; if skipped, it stays empty and lookups for
            // the app's colours, fonts and styles find nothing.
            InitializeComponent();
        }
    }
}
