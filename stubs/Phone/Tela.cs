// Stand-in for the phone's screen and touch: it prints the top page as text, one line per element,
// and does what a person does with a finger (type, tap, pick, answer a dialog, go back). Dialogs
// come from Xamarin.Forms itself, as they would reach a platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dortanex.Phone
{
    class Tela
    {
        readonly List<object> dialogos = new List<object>();
        Page topo;

        public Tela()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, alerta) => dialogos.Add(alerta));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, folha) => dialogos.Add(folha));
        }

        public int DialogosAbertos => dialogos.Count;

        static Page MainPage => Application.Current?.MainPage;

        static Page Topo(Page page) => page is NavigationPage navegacao ? navegacao.CurrentPage : page;

        /// <summary>The platform's part: shown pages are platform-enabled, and the top page appears.</summary>
        public void Acompanhar()
        {
            var main = MainPage;
            if (main == null)
                return;

            main.IsPlatformEnabled = true;
            foreach (var pagina in main.Navigation.NavigationStack)
                pagina.IsPlatformEnabled = true;

            var novo = Topo(main);
            if (novo == topo)
                return;

            topo?.SendDisappearing();
            topo = novo;
            topo?.SendAppearing();
        }

        public string Mostrar()
        {
            var pagina = Topo(MainPage);
            var linhas = new List<string> { "== " + pagina?.Title };
            if (pagina != null)
            {
                linhas.AddRange(pagina.ToolbarItems.Select(t => "toolbar " + (t.Text ?? Fonte(t.IconImageSource))));
                var imagens = 0;
                Descrever(pagina, linhas, ref imagens);
            }

            switch (dialogos.FirstOrDefault())
            {
                case AlertArguments a:
                    linhas.Add($"alert {a.Title}: {a.Message} [{string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}]");
                    break;
                case ActionSheetArguments s:
                    linhas.Add($"sheet {s.Title}: {string.Join(" | ", s.Buttons.Append(s.Destruction).Append(s.Cancel).Where(b => b != null))}");
                    break;
            }
            return string.Join(Environment.NewLine, linhas.Select(l => l.Replace("\r", "").Replace('\n', ' ')));
        }

        void Descrever(Element elemento, List<string> linhas, ref int imagens)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;

            switch (elemento)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    linhas.Add("label " + label.Text);
                    break;
                case Entry entry:
                    linhas.Add($"entry {entry.Placeholder}: {entry.Text}");
                    break;
                case Picker picker:
                    linhas.Add($"picker {picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}");
                    break;
                case Button button:
                    linhas.Add("button " + button.Text + (button.IsEnabled ? "" : " (disabled)"));
                    break;
                case Image image:
                    linhas.Add(image.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? $"image {++imagens} {Fonte(image.Source)}" : "image " + Fonte(image.Source));
                    break;
                case ActivityIndicator indicador when indicador.IsRunning:
                    linhas.Add("busy");
                    break;
                case ListView lista:
                    var n = 0;
                    foreach (var item in Itens(lista))
                        linhas.Add($"row {++n} " + string.Join(" | ", Textos(Celula(lista, item).View)));
                    break;
            }

            foreach (var filho in Filhos(elemento))
                Descrever(filho, linhas, ref imagens);
        }

        static IEnumerable<Element> Filhos(Element elemento) => elemento switch
        {
            ContentPage p => new[] { p.Content },
            ScrollView s => new[] { s.Content },
            ContentView c => new[] { c.Content },
            Layout<View> l => l.Children,
            _ => new Element[0]
        };

        static IEnumerable<string> Textos(Element elemento)
        {
            if (elemento is Label label && !string.IsNullOrEmpty(label.Text))
                yield return label.Text;
            foreach (var texto in Filhos(elemento).SelectMany(Textos))
                yield return texto;
        }

        static string Fonte(ImageSource fonte) => fonte switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            null => "",
            _ => "(imagem)"
        };

        static List<object> Itens(ListView lista) => (lista.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>A row's cell, built anew from the list's template and the item.</summary>
        static ViewCell Celula(ListView lista, object item)
        {
            // Unlike a phone's list, which keeps the cells it shows, a fresh cell is made for each
            // printed row and each menu command, so the template selector runs again every time,
            // and with it any work it does on the item, such as the conversation selector
            // reformatting Horario.
            var modelo = lista.ItemTemplate is DataTemplateSelector seletor ? seletor.SelectTemplate(item, lista) : lista.ItemTemplate;
            var celula = (ViewCell)modelo.CreateContent();
            celula.BindingContext = item;
            celula.Parent = lista;
            return celula;
        }

        IEnumerable<Element> Todos(Element elemento) =>
            elemento is VisualElement v && !v.IsVisible ? new Element[0] : new[] { elemento }.Concat(Filhos(elemento).SelectMany(Todos));

        IEnumerable<Element> Elementos => Topo(MainPage) is Page p ? Todos(p) : new Element[0];

        /// <summary>Does what the command says on the screen; a command that finds nothing to act on says so.</summary>
        public string Executar(string comando)
        {
            var (verbo, resto) = Dividir(comando, " ");
            if (dialogos.Count > 0 && verbo != "answer")
                return "a dialog is open: answer it first";

            switch (verbo)
            {
                case "type":
                    {
                        var (campo, texto) = Dividir(resto, "=");
                        // The whole text is set at once, so TextChanged fires once, not once per
                        // keystroke as a phone keyboard would make it fire.
                        return Agir(Campo(campo), entry => entry.Text = texto, "no field " + campo);
                    }
                case "enter":
                    return Agir(Campo(resto), entry => entry.SendCompleted(), "no field " + resto);
                case "pick":
                    {
                        var (titulo, item) = Dividir(resto, "=");
                        var picker = Elementos.OfType<Picker>().FirstOrDefault(p => p.Title == titulo && p.Items.Contains(item));
                        return Agir(picker, p => p.SelectedIndex = p.Items.IndexOf(item), $"no picker {titulo} with {item}");
                    }
                case "tap" when resto.StartsWith("image "):
                    {
                        var imagem = Elementos.OfType<Image>().Where(i => i.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                            .ElementAtOrDefault(int.TryParse(resto.Substring(6), out var n) ? n - 1 : -1);
                        return Agir(imagem, i => i.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(i), "no " + resto);
                    }
                case "tap":
                    {
                        var botao = Elementos.OfType<Button>().FirstOrDefault(b => b.Text == resto);
                        if (botao != null)
                            return Agir(botao, b => { if (b.IsEnabled) b.SendClicked(); }, null);
                        var item = Topo(MainPage)?.ToolbarItems.FirstOrDefault(t => t.Text == resto || Fonte(t.IconImageSource) == resto);
                        return Agir(item, t => ((IMenuItemController)t).Activate(), "no button " + resto);
                    }
                case "row":
                    {
                        var lista = Elementos.OfType<ListView>().FirstOrDefault();
                        var n = int.TryParse(resto, out var r) ? r - 1 : -1;
                        // The tap is reported with no cell, whereas a phone's list passes the cell
                        // that was touched.
                        return Agir(lista != null && n >= 0 && n < Itens(lista).Count ? lista : null, l => l.NotifyRowTapped(n, null), "no row " + resto);
                    }
                case "menu":
                    {
                        var (linha, acao) = Dividir(resto, " ");
                        var lista = Elementos.OfType<ListView>().FirstOrDefault();
                        var item = lista == null ? null : Itens(lista).ElementAtOrDefault(int.TryParse(linha, out var r) ? r - 1 : -1);
                        var menu = item == null ? null : Celula(lista, item).ContextActions.FirstOrDefault(m => m.Text == acao);
                        return Agir(menu, m => ((IMenuItemController)m).Activate(), "no menu " + resto);
                    }
                case "answer":
                    return Responder(resto);
                case "back":
                    // Going back pops the page directly, whereas Android's back button first goes
                    // through the pages' OnBackButtonPressed, which can cancel it.
                    return Agir(MainPage is NavigationPage navegacao && navegacao.StackDepth > 1 ? navegacao : null, n => n.PopAsync(), "no page to go back to");
                default:
                    return "unknown command: " + comando;
            }
        }

        static string Agir<T>(T alvo, Action<T> acao, string senaoHouver) where T : class
        {
            if (alvo == null)
                return senaoHouver;
            acao(alvo);
            return null;
        }

        Entry Campo(string nome) =>
            Elementos.OfType<Entry>().FirstOrDefault(e => (e.Placeholder ?? "") == nome) ?? Topo(MainPage)?.FindByName<Entry>(nome);

        string Responder(string botao)
        {
            switch (dialogos.FirstOrDefault())
            {
                case AlertArguments a when botao == a.Accept || botao == a.Cancel:
                    a.SetResult(botao == a.Accept);
                    break;
                case ActionSheetArguments s when s.Buttons.Append(s.Cancel).Append(s.Destruction).Contains(botao):
                    s.SetResult(botao);
                    break;
                default:
                    return "no dialog with " + botao;
            }
            dialogos.RemoveAt(0);
            return null;
        }

        static (string, string) Dividir(string texto, string separador)
        {
            var i = texto.IndexOf(separador, StringComparison.Ordinal);
            return i < 0 ? (texto.Trim(), "") : (texto.Substring(0, i).Trim(), texto.Substring(i + separador.Length).Trim());
        }
    }
}
