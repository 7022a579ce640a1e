/*
 * Localizes ASP.NET Web Forms pages from .resx files chosen by category and browser language,
 * either by assigning resource values to controls or by returning them as text. Keys are
 * dot-separated: the first level is a page path or "*" for any page, the second a control ID or
 * message name, and later levels name a property, a list item index or a grid column.
 * TranslatePage walks the whole control tree, TranslateControl handles one control, and
 * TranslateMessage and TranslateVariable return a single string. Each entry point opens the file,
 * filters the reader's entries by key, then closes the file and clears Category, so the next call
 * falls back to its own default category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using System.IO;
using System.Globalization;
using System.Collections;

namespace PortalCurriculo.Util.Translation
{
    /// <summary>
    /// Static translator: category, language, path template, open stream, reader and page name are
    /// kept per thread, so concurrent requests do not share them, and each public call resets
    /// Category, StringResourcePath and PageName when it finishes.
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// Fills the "[Categoria]" part of the resource path. Null lets each entry point choose its
        /// default, such as "Components" or "Messages".
        /// </summary>
        [ThreadStatic]
        private static String category;
        public static String Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// Page-based calls set this from the browser, and CloseStream does not clear it, so the
        /// path-based TranslateMessage reuses the last culture detected on this thread.
        /// </summary>
        [ThreadStatic]
        private static CultureInfo language;
        public static CultureInfo Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// Path template holding the placeholders "[ProjetoResource]", "[Cultura]" and
        /// "[Categoria]". Null means the default template is used when the file is opened.
        /// </summary>
        [ThreadStatic]
        private static String stringResourcePath;
        private static String StringResourcePath
        {
            get { return stringResourcePath; }
            set { stringResourcePath = value; }
        }

        /// <summary>
        /// Opened by AbrirArquivoResource and closed by CloseStream, so an entry point must call
        /// the two in that order.
        /// </summary>
        [ThreadStatic]
        private static Stream streamResourceFile;
        private static Stream StreamResourceFile
        {
            get { return streamResourceFile; }
            set { streamResourceFile = value; }
        }

        [ThreadStatic]
        private static ResXResourceReader resourceReader;
        private static ResXResourceReader ResourceReader
        {
            get { return resourceReader; }
            set { resourceReader = value; }
        }

        /// <summary>
        /// Page prefix matched against a key's first level, for example "Cadastro" for
        /// "~/Cadastro.aspx".
        /// </summary>
        [ThreadStatic]
        private static String pageName;
        private static String PageName
        {
            get { return pageName; }
            set { pageName = value; }
        }

        #region Métodos públicos
        /// <summary>
        /// Entry point for a whole page. It opens the file for the page's culture and translates
        /// every control that has an ID, at any depth.
        /// </summary>
        public static void TranslatePage(Page page)
        {
            if (Category == null) Category = "Components";

            AbrirArquivoResource(page);

            try
            {
                // PageName was set while the file was opened, and it is the starting key prefix
                // until a user control is reached.
                TranslateControls(PageName, page.Controls);
            }
            finally
            {
                // Runs in finally so that the file is closed and the settings are cleared even
                // when a reflection or index error throws.
                CloseStream();
            }
        }

        private static void TranslateControls(String pagePath, ControlCollection controls)
        {
            String stringControlePagina;
            List<DictionaryEntry> dicionariosControle;

            foreach (Control controlePagina in controls)
            {
                // A compiled .ascx class derives from its code-behind class, which derives from
                // UserControl. Checking the grandparent type therefore detects user controls,
                // whose children use keys prefixed with the control's own path.
                if (controlePagina.GetType().BaseType.BaseType != null && controlePagina.GetType().BaseType.BaseType.FullName.Equals("System.Web.UI.UserControl"))
                {
                    // For example, "~/Controles/Menu.ascx" becomes the prefix "Controles/Menu".
                    stringControlePagina = (controlePagina.TemplateControl.AppRelativeVirtualPath).Replace("~/", "").Replace(".ascx", "");
                    // Children are translated before their parent, depth first.
                    TranslateControls(stringControlePagina, controlePagina.Controls);
                }
                else
                    TranslateControls(pagePath, controlePagina.Controls);

                if (controlePagina.ID != null)
                {
                    // The prefix test is loose, so ID "btn" also picks up keys for "btnSalvar".
                    // LocalizarComponente then keeps only exact ID matches.
                    dicionariosControle =
                    ResourceReader.Cast<DictionaryEntry>()
                                  .Where(dicionario => dicionario.Key.ToString().StartsWith("*." + controlePagina.ID) || 
                                                       (dicionario.Key.ToString().StartsWith(pagePath + "." + controlePagina.ID)))
                                  .ToList();

                    if (dicionariosControle.Count > 0)
                        LocalizarComponente(dicionariosControle, controlePagina);
                }
            }
        }

        /// <summary>
        /// Applies each entry whose second key level equals the control's ID exactly. Every key
        /// that reaches this method starts with a prefix, a dot and the ID, so index 1 exists.
        /// </summary>
        private static void LocalizarComponente(IEnumerable<DictionaryEntry> dictionaryEntries, Control controlePagina)
        {
            List<String> niveisChave;
            foreach (DictionaryEntry d in dictionaryEntries)
            {
                niveisChave = SepararNiveisChave(d.Key.ToString());

                if (niveisChave[1] == controlePagina.ID)
                    TraduzirControle(d.Value.ToString(), niveisChave, ref controlePagina);
            }
        }

        /// <summary>
        /// List controls and grids are tried first. Any other control gets the value written to the
        /// property named by the third key level, or to Text when that level is absent.
        /// </summary>
        private static void TraduzirControle(String valorResource, List<String> niveisChave, ref Control controle)
        {
            Type tipo = controle.GetType();

            if (IsTranslatedListControl(controle, tipo, niveisChave, valorResource)) return;

            if (IsTranslateGridView(controle, tipo, niveisChave, valorResource)) return;

            PropertyInfo propriedade;
            if(niveisChave.Count > 2)
            {
                // For example, key "Cadastro.btnSalvar.ToolTip" sets ToolTip, while
                // "Cadastro.btnSalvar" sets Text.
                propriedade = tipo.GetProperty(niveisChave[2]);
            }
            else
            {
                propriedade = tipo.GetProperty("Text");
            }

            // A value written as "[Nome]" is a reference into the variables file, so it is
            // resolved there and the result is assigned instead.
            if (valorResource.StartsWith("[") && valorResource.EndsWith("]"))
            {
                // Cleared so that TranslateVariable falls back to its "Variables" category rather
                // than the current one.
                Category = null;
                valorResource = TranslateVariable(valorResource, controle.Page);
            }

            // A property name that does not exist on the control is ignored. The value is always a
            // string, so the named property must accept one.
            if (propriedade != null)
                propriedade.SetValue(controle, valorResource, null);
        }

        /// <summary>
        /// Returns true for every GridView, even when no key level matches, so grids never reach
        /// the generic Text assignment.
        /// </summary>
        private static Boolean IsTranslateGridView(Control controle, Type tipo, List<String> niveisChave, String valorResource)
        {
            if (tipo.FullName.Equals("System.Web.UI.WebControls.GridView", StringComparison.OrdinalIgnoreCase))
            {
                if (niveisChave.Count > 2 && niveisChave[2].Equals("Columns", StringComparison.OrdinalIgnoreCase))
                {
                    GridView gridView = (GridView)controle;
                    int index = -1;
                    // For example, key "Cadastro.grid.Columns.1" sets the header text of column 1.
                    // An index at or beyond the column count is ignored.
                    if (niveisChave.Count > 3 && int.TryParse(niveisChave[3], out index))
                    {
                        if (index < gridView.Columns.Count)
                            gridView.Columns[index].HeaderText = valorResource;
                    }
                }
                else if (niveisChave.Count > 2)
                {
                    // Any other third level, such as "Caption", is set by reflection like an
                    // ordinary control property.
                    PropertyInfo propriedade = tipo.GetProperty(niveisChave[2]);
                    if (propriedade != null)
                        propriedade.SetValue(controle, valorResource, null);
                }
                return true;
            }
            else
                return false;
        }

        private static Boolean IsTranslatedListControl(Control controle, Type tipo, List<String> niveisChave, String valorResource)
        {
            // Only controls whose direct base type is ListControl match; classes derived further
            // down fall through to generic handling. Key "ddl.0" renames item 0; a key with no
            // index level leaves the list unchanged.
            if (tipo.BaseType.FullName.Equals("System.Web.UI.WebControls.ListControl", StringComparison.OrdinalIgnoreCase))
            {
                ListControl listControl = (ListControl)controle;
                int index = -1;
                if (niveisChave.Count > 2 && int.TryParse(niveisChave[2], out index))
                {
                    // An index at or beyond the item count leaves the list unchanged.
                    if (index < listControl.Items.Count)
                        listControl.Items[index].Text = valorResource;
                }
                return true;
            }
            else
                return false;
        }

        public static String TranslateMessage(Object message, String pagePath)
        {
            if (Category == null) Category = "Messages";

            // "~/Cadastro.aspx" becomes the prefix "Cadastro". The language is not detected here,
            // so Language must already be set by an earlier page-based call on this thread.
            PageName = (pagePath).Replace("~/", "").Replace(".aspx", "");

            // Opens the file without a page, so the path is built from the current Language and no
            // browser detection happens.
            AbrirArquivoResource();

            String valorVariavel = null;

            // For message "ErroSalvar" with page "Cadastro", keys such as "*.ErroSalvar" or
            // "Cadastro.ErroSalvar" match. Only the first match in file order is returned, and
            // null is returned when nothing matches.
            IEnumerable<DictionaryEntry> listaVariaveis = ResourceReader.Cast<DictionaryEntry>().Where(dicionario => (dicionario.Key.ToString().StartsWith("*.") || dicionario.Key.ToString().StartsWith(PageName + ".")) && dicionario.Key.ToString().EndsWith("." + message));
            if (listaVariaveis.Count() > 0)
                valorVariavel = listaVariaveis.First().Value.ToString();

            CloseStream();

            return valorVariavel;
        }

        /// <summary>
        /// Same lookup as the path-based overload, but it detects the language from the page's
        /// request and takes PageName from the page.
        /// </summary>
        public static String TranslateMessage(Object message, Page page)
        {
            if (Category == null) Category = "Messages";

            AbrirArquivoResource(page);

            String valorVariavel = null;

            IEnumerable<DictionaryEntry> listaVariaveis = ResourceReader.Cast<DictionaryEntry>().Where(dicionario => (dicionario.Key.ToString().StartsWith("*.") || dicionario.Key.ToString().StartsWith(PageName + ".")) && dicionario.Key.ToString().EndsWith("." + message));
            if (listaVariaveis.Count() > 0)
                valorVariavel = listaVariaveis.First().Value.ToString();

            CloseStream();
            
            return valorVariavel;
        }

        /// <summary>
        /// Uses its own local stream and reader rather than the shared ones, so the file held open
        /// by an enclosing TranslatePage call is not replaced.
        /// </summary>
        public static String TranslateVariable(String variable, Page page)
        {
            if (Category == null) Category = "Variables";

            Stream streamResourceFile = AbrirStream(page);
            ResXResourceReader resourceReader = new ResXResourceReader(streamResourceFile);

            String valorVariavel = null;

            // For "[Titulo]", keys ending in ".[Titulo]" under "*" or the page prefix match, and
            // so does a key exactly equal to "[Titulo]".
            IEnumerable<DictionaryEntry> listaVariaveis = resourceReader.Cast<DictionaryEntry>().Where(dicionario => ((dicionario.Key.ToString().StartsWith("*.") || 
                                                                                                                       dicionario.Key.ToString().StartsWith(PageName + ".")) && 
                                                                                                                        dicionario.Key.ToString().EndsWith("." + variable)) ||
                                                                                                                        dicionario.Key.ToString().Equals(variable));
            if(listaVariaveis.Count() > 0)
                valorVariavel = listaVariaveis.First().Value.ToString();

            streamResourceFile.Close();

            // Clears the category and template, so the file opened afterward is built from
            // defaults. PageName is left as AbrirStream set it.
            Category = null;
            StringResourcePath = null;
            
            return valorVariavel;
        }

        public static void TranslateControl(Page page, Control control)
        {
            if (Category == null) Category = "Components";

            AbrirArquivoResource(page);

            try
            {
                // A control without an ID cannot match any key, and its children are not visited.
                if (control.ID != null)
                {
                    List<DictionaryEntry> dicionariosControle =
                    ResourceReader.Cast<DictionaryEntry>()
                                  .Where(dicionario => dicionario.Key.ToString().StartsWith("*." + control.ID) ||
                                                       dicionario.Key.ToString().StartsWith(PageName + "." + control.ID))
                                  .ToList();

                    if (dicionariosControle.Count > 0)
                        LocalizarComponente(dicionariosControle, control);
                }
            }
            finally
            {
                CloseStream();
            }
        }
        #endregion

        #region Métodos privados
        private static void AbrirArquivoResource(Page pagina)
        {
            StreamResourceFile = AbrirStream(pagina);
            ResourceReader = new ResXResourceReader(StreamResourceFile);
        }

        private static void AbrirArquivoResource()
        {
            StreamResourceFile = AbrirStream();
            ResourceReader = new ResXResourceReader(StreamResourceFile);
        }

        /// <summary>
        /// The order matters: the template must exist and Language must be detected before the path
        /// is resolved.
        /// </summary>
        private static Stream AbrirStream(Page pagina)
        {
            if (StringResourcePath == null)
            {
                StringResourcePath = @"[ProjetoResource]\[Cultura]\[Categoria].resx";
            }

            IdentificarIdiomaBrowser(pagina);

            String resourceFilePath = IdentificarArquivoResource();

            PageName = (pagina.TemplateControl.AppRelativeVirtualPath).Replace("~/", "").Replace(".aspx", "");

            // Read sharing lets concurrent requests open the same resource file. FileMode.Open
            // throws when the resolved file does not exist.
            return File.Open(resourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        private static Stream AbrirStream()
        {
            if (StringResourcePath == null)
            {
                StringResourcePath = @"[ProjetoResource]\[Cultura]\[Categoria].resx";
            }

            String resourceFilePath = IdentificarArquivoResource();

            return File.Open(resourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Splits "Cadastro.grid.Columns.1" into the levels "Cadastro", "grid", "Columns" and "1".
        /// </summary>
        private static List<String> SepararNiveisChave(String keyResource)
        {
            List<String> niveisChave = keyResource.Split('.').ToList();
            if (niveisChave.Count.Equals(0))
                throw new Exception("Chave de Resource inválida");
            return niveisChave;
        }

        /// <summary>
        /// With the default template, culture "pt-BR" and category "Components", the result is
        /// "Resources\pt-BR\Components.resx", with the system's separator in place of each
        /// backslash.
        /// </summary>
        private static String SubstituirVariaveis(String cultura)
        {
            String resultado = StringResourcePath;

            resultado = SubstituirVariaveis("[Cultura]", cultura, resultado);
            resultado = SubstituirVariaveis("[Categoria]", Category, resultado);
            resultado = SubstituirVariaveis("[ProjetoResource]", folderResource, resultado);

            // The template's backslashes become this system's separator, so Linux finds the file.
            return resultado.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static String SubstituirVariaveis(String variavel, String valor, String texto)
        {
            return texto.Replace(variavel, valor);
        }

        private static void CloseStream()
        {
            // Close is skipped for a stream that is already closed, since its CanRead is false.
            // The category, template and page prefix are then cleared for the next call on this
            // thread.
            if (StreamResourceFile.CanRead)
                StreamResourceFile.Close();

            Category = null;
            StringResourcePath = null;
            PageName = null;
        }

        /// <summary>
        /// Replaces "[ProjetoResource]". A relative folder is resolved against the process's
        /// current directory.
        /// </summary>
        public static string folderResource = "Resources";

        /// <summary>
        /// Not thread-static, so every thread shares it as the last fallback culture.
        /// </summary>
        public static CultureInfo defaultLanguage = new CultureInfo("EN-US");

        /// <summary>
        /// Tries the exact culture first, then its parent, then the default. For "pt-BR" that means
        /// "pt-BR", then "pt", then "en-US". The default path is returned without checking that it
        /// exists.
        /// </summary>
        private static String IdentificarArquivoResource()
        {
            String resourceFilePath = SubstituirVariaveis(Language.ToString());

            if (!File.Exists(resourceFilePath))
            {
                resourceFilePath = SubstituirVariaveis(Language.Parent.ToString());
                if (!File.Exists(resourceFilePath))
                {
                    resourceFilePath = SubstituirVariaveis(defaultLanguage.ToString());
                }
            }

            return resourceFilePath;
        }

        /// <summary>
        /// A missing language list, or a first entry that is not a valid culture name, throws and
        /// is caught, so the default culture is used instead.
        /// </summary>
        private static void IdentificarIdiomaBrowser(Page pagina)
        {
            // Language is detected again from each request's browser.
            try
            {
                Language = new CultureInfo(pagina.Request.UserLanguages[0]);
            }
            catch (Exception)
            {
                Language = new CultureInfo(defaultLanguage.ToString());
            }
        }
        #endregion
    }
}
