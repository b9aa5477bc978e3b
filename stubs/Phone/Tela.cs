// Stand-in for the phone's screen and touch: it prints the top page as text, one line per element,
// and does what a person does with a finger (type, tap, pick, answer a dialog, go back). Dialogs
// come from Xamarin.Forms itself, as they would reach a platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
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
            return string.Join(Environment.NewLine, linhas);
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
            var modelo = lista.ItemTemplate is DataTemplateSelector seletor ? seletor.SelectTemplate(item, lista) : lista.ItemTemplate;
            var celula = (ViewCell)modelo.CreateContent();
            celula.BindingContext = item;
            celula.Parent = lista;
            return celula;
        }

        IEnumerable<Element> Todos(Element elemento) =>
            elemento is VisualElement v && !v.IsVisible ? new Element[0] : new[] { elemento }.Concat(Filhos(elemento).SelectMany(Todos));

        IEnumerable<Element> Elementos => Topo(MainPage) is Page p ? Todos(p) : new Element[0];

        public string Executar(string comando)
        {
            var (verbo, resto) = Dividir(comando, " ");
            switch (verbo)
            {
                case "type":
                    {
                        var (campo, texto) = Dividir(resto, "=");
                        Campo(campo).Text = texto;
                        return null;
                    }
                case "enter":
                    Campo(resto).SendCompleted();
                    return null;
                case "pick":
                    {
                        var (titulo, item) = Dividir(resto, "=");
                        var picker = Elementos.OfType<Picker>().First(p => p.Title == titulo);
                        picker.SelectedIndex = picker.Items.IndexOf(item);
                        return null;
                    }
                case "tap" when resto.StartsWith("image "):
                    {
                        var imagem = Elementos.OfType<Image>().Where(i => i.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ElementAt(int.Parse(resto.Substring(6)) - 1);
                        imagem.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(imagem);
                        return null;
                    }
                case "tap":
                    {
                        var botao = Elementos.OfType<Button>().FirstOrDefault(b => b.Text == resto);
                        if (botao != null)
                        {
                            if (botao.IsEnabled)
                                botao.SendClicked();
                            return null;
                        }
                        var item = Topo(MainPage).ToolbarItems.First(t => t.Text == resto || Fonte(t.IconImageSource) == resto);
                        ((IMenuItemController)item).Activate();
                        return null;
                    }
                case "row":
                    Elementos.OfType<ListView>().First().NotifyRowTapped(int.Parse(resto) - 1, null);
                    return null;
                case "menu":
                    {
                        var (linha, acao) = Dividir(resto, " ");
                        var lista = Elementos.OfType<ListView>().First();
                        var celula = Celula(lista, Itens(lista)[int.Parse(linha) - 1]);
                        ((IMenuItemController)celula.ContextActions.First(m => m.Text == acao)).Activate();
                        return null;
                    }
                case "answer":
                    Responder(resto);
                    return null;
                case "back":
                    if (MainPage is NavigationPage navegacao && navegacao.StackDepth > 1)
                        navegacao.PopAsync();
                    return null;
                default:
                    return "unknown command: " + comando;
            }
        }

        Entry Campo(string nome) =>
            Elementos.OfType<Entry>().FirstOrDefault(e => (e.Placeholder ?? "") == nome) ?? Topo(MainPage).FindByName<Entry>(nome) ?? throw new ArgumentException("no field " + nome);

        void Responder(string botao)
        {
            switch (dialogos.First())
            {
                case AlertArguments a:
                    a.SetResult(botao == a.Accept);
                    break;
                case ActionSheetArguments s:
                    s.SetResult(botao);
                    break;
            }
            dialogos.RemoveAt(0);
        }

        static (string, string) Dividir(string texto, string separador)
        {
            var i = texto.IndexOf(separador, StringComparison.Ordinal);
            return i < 0 ? (texto.Trim(), "") : (texto.Substring(0, i).Trim(), texto.Substring(i + separador.Length).Trim());
        }
    }
}
