/*
 * Checks date and image rules without the server: how DateTimeHelper labels times by age and
 * parses strings, and how ImageViewModel picks a web or file image source from its url parameter.
 */
using System;
using System.Globalization;
using Dortanex.Helpers;
using Dortanex.Phone;
using Dortanex.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;

namespace Dortanex.Tests
{
    public class RegrasTests
    {
        [Fact]
        public void FormataHorarioDizHojeOntemDiaDaSemanaOuData()
        {
            // Every case is relative to now: one day back gives Ontem, three days back gives the
            // pt-BR weekday name, and ten days back gives a full dd/MM/yyyy date.
            var agora = DateTimeOffset.Now;
            var tresDias = agora.AddDays(-3);
            var dezDias = agora.AddDays(-10);

            Assert.Equal(agora.ToString("HH:mm"), DateTimeHelper.FormataHorario(agora));
            Assert.Equal("Ontem " + agora.AddDays(-1).ToString("HH:mm"), DateTimeHelper.FormataHorario(agora.AddDays(-1)));
            Assert.Equal(tresDias.ToString("dddd", new CultureInfo("pt-BR")) + " " + tresDias.ToString("HH:mm"), DateTimeHelper.FormataHorario(tresDias));
            Assert.Equal(dezDias.ToString("dd/MM/yyyy HH:mm"), DateTimeHelper.FormataHorario(dezDias));
            // A default DateTimeOffset yields an empty string.
            Assert.Equal("", DateTimeHelper.FormataHorario(default));
        }

        [Fact]
        public void StringToDateTimeCaiNaHoraAtualSemUmaDataValida()
        {
            Assert.Equal(new DateTimeOffset(2026, 3, 4, 5, 6, 7, TimeSpan.FromHours(-3)), DateTimeHelper.StringToDateTime("2026-03-04T05:06:07-03:00"));
            // Text that is not a date, or is only blank, falls back to the current time, checked
            // within five seconds.
            Assert.InRange(DateTimeHelper.StringToDateTime("ontem").Subtract(DateTimeOffset.Now).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(5));
            Assert.InRange(DateTimeHelper.StringToDateTime(" ").Subtract(DateTimeOffset.Now).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void AImagemVemDaWebSemOPrimeiroPreviewOuDeUmArquivo()
        {
            // Platform services are installed before the view model is built, so the Xamarin.Forms
            // calls it makes have a platform to run on.
            Device.PlatformServices = new Plataforma(new LacoPrincipal(), System.IO.Path.GetTempPath());
            INavigatedAware imagem = new ImageViewModel();

            imagem.OnNavigatedTo(new NavigationParameters { { "url", "https://exemplo.test/a_p_p.png" } });
            // A web url loses only its first _p, so a_p_p.png becomes a_p.png, while a local path
            // keeps its name and becomes a file source.
            Assert.Equal("https://exemplo.test/a_p.png", ((UriImageSource)((ImageViewModel)imagem).DocumentoImagem).Uri.ToString());

            imagem.OnNavigatedTo(new NavigationParameters { { "url", "/fotos/b_p.png" } });
            Assert.Equal("/fotos/b_p.png", ((FileImageSource)((ImageViewModel)imagem).DocumentoImagem).File);
        }
    }
}
