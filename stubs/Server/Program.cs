// Stand-in for the Dortanex app's REST server, which cannot be had here. It answers the routes of
// src/DataServices/IRestApiDortanex.cs from data kept in memory, seeded from dados-iniciais.json at
// start; nothing is written to disk. SMS and email codes and push tokens go to the console, since
// the gateways are not rebuilt. Listens on DORTANEX_SERVER (default http://127.0.0.1:5080).
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using Microsoft.AspNetCore.StaticFiles;

var url = Environment.GetEnvironmentVariable("DORTANEX_SERVER") is { Length: > 0 } env ? env : "http://127.0.0.1:5080";
if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback)
{
    Console.Error.WriteLine($"DORTANEX_SERVER precisa ser um endereço local (loopback): {url}");
    return 1;
}

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(url);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
});
var app = builder.Build();

var db = JsonSerializer.Deserialize<Banco>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados-iniciais.json")))!;
var tipos = new FileExtensionContentTypeProvider();

// Every refusal becomes HTTP 400 {"ExceptionMessage": "..."}, the text the app shows as it is.
app.Use(async (ctx, next) =>
{
    try { await next(ctx); }
    catch (Recusa r) { await Results.Json(new { ExceptionMessage = r.Message }, statusCode: 400).ExecuteAsync(ctx); }
});

// POST /api/{rota}: reads the JSON body, then runs the handler under the one lock on the data.
void Post(string rota, Func<Campos, HttpRequest, object?> f) =>
    app.MapPost("/api/" + rota, async (HttpRequest req) =>
    {
        var c = await Campos.Ler(req);
        object? r;
        lock (db) r = f(c, req);
        return r is null ? Results.Text("null", "application/json") : Results.Json(r);
    });

static bool Igual(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
static string Digitos(string? s) => new((s ?? "").Where(char.IsAsciiDigit).ToArray());
static string NovoCodigo() => RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
static string NovoUid() => Guid.NewGuid().ToString();

Usuario UsuarioPorUid(string uid) =>
    db.Usuarios.FirstOrDefault(u => Igual(u.UsuarioUID, uid)) ?? throw new Recusa("Usuário não encontrado.");
Usuario? UsuarioPorMedico(string uid) => db.Usuarios.FirstOrDefault(u => Igual(u.Medico.MedicoUID, uid));
string NomeEspecialidade(string? uid) => db.Especialidades.FirstOrDefault(e => Igual(e.EspecialidadeUID, uid))?.Nome ?? "";

object VerUsuario(Usuario u) => new
{
    u.UsuarioUID, u.NomeCompleto, u.Email, u.Celular, u.StatusConta, u.FotoPerfilURL, NivelAcesso = (object?)null,
    Medico = new
    {
        u.Medico.MedicoUID, u.Medico.Nome, u.Medico.Crm, u.Medico.Titulo, u.Medico.LocalTrabalho,
        Especialidade = new { EspecialidadeUID = u.Medico.EspecialidadeUID ?? "", Especialidade = NomeEspecialidade(u.Medico.EspecialidadeUID) }
    }
};

// A one-to-one conversation as seen by the user uid: it is named after, and shows, the other one.
object VerCanal(Canal c, string uid)
{
    var outro = db.Usuarios.FirstOrDefault(u => !Igual(u.UsuarioUID, uid) && c.Participantes.Any(p => Igual(p, u.UsuarioUID)));
    var ultima = db.Mensagens.Where(m => m.CanalUID == c.CanalUID).MaxBy(m => m.DataCadastro);
    return new
    {
        c.CanalUID, c.FirebaseCanalUID, DescricaoCanal = outro?.Medico.Nome, IsGrupo = false, FotoURL = outro?.FotoPerfilURL,
        MensagemTexto = ultima?.Texto, MensagemHorario = ultima?.DataCadastro
    };
}

// Keeps the bytes in memory, served by GET /arquivos/{nome}; answers their absolute URL.
string GuardarArquivo(HttpRequest req, string nomeOriginal, string base64)
{
    byte[] dados;
    try { dados = Convert.FromBase64String(base64); }
    catch (FormatException) { throw new Recusa("O arquivo enviado não é válido."); }
    var ext = Path.GetExtension(nomeOriginal).ToLowerInvariant();
    if (ext.Length > 10 || !ext.Skip(1).All(char.IsAsciiLetterOrDigit)) ext = "";
    var nome = Guid.NewGuid().ToString("N") + ext;
    db.Arquivos[nome] = (tipos.TryGetContentType(nome, out var tipo) ? tipo : "application/octet-stream", dados);
    return $"{req.Scheme}://{req.Host}/arquivos/{nome}";
}

app.MapGet("/arquivos/{nome}", (string nome) =>
{
    lock (db) return db.Arquivos.TryGetValue(nome, out var a) ? Results.File(a.Dados, a.Tipo) : Results.NotFound();
});

// ---- Usuario ----

Post("Usuario/Cadastro2", (c, _) =>
{
    var nome = c.S("NomeCompleto").Trim();
    var celular = c.S("Celular").Trim();
    if (nome == "" || Digitos(celular) == "") throw new Recusa("Informe o nome completo e o número do celular.");
    if (db.Usuarios.Any(u => Digitos(u.Celular) == Digitos(celular)))
        throw new Recusa("Este número de celular já está cadastrado. Entre pelo login.");
    var novo = new Usuario
    {
        UsuarioUID = NovoUid(), NomeCompleto = nome, Email = c.S("Email").Trim(), Celular = celular, StatusConta = 1,
        Uf = c.S("Uf"), Medico = new Medico { MedicoUID = NovoUid(), Nome = nome, Crm = c.S("Crm").Trim() },
        Codigo = NovoCodigo()
    };
    db.Usuarios.Add(novo);
    Console.WriteLine($"SMS {novo.Celular}: {novo.Codigo}");
    return VerUsuario(novo);
});

Post("Usuario/ConfirmaToken", (c, _) =>
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    if (u.Codigo is null || u.Codigo != c.S("CelularToken").Trim())
        throw new Recusa("Código de validação incorreto. Confira o código recebido e tente novamente.");
    u.Codigo = null;
    if (u.StatusConta == 1) u.StatusConta = 2;
    return true;
});

object Reenviar(Campos c, bool porEmail)
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    u.Codigo = NovoCodigo();
    Console.WriteLine(porEmail ? $"EMAIL {u.Email}: {u.Codigo}" : $"SMS {u.Celular}: {u.Codigo}");
    return true;
}
Post("Usuario/ReenviarToken", (c, _) => Reenviar(c, false));
Post("Usuario/ReenviarTokenPorEmail", (c, _) => Reenviar(c, true));

Post("Usuario/Login3", (c, _) =>
{
    var celular = Digitos(c.S("Celular"));
    var u = celular == "" ? null : db.Usuarios.FirstOrDefault(x => Digitos(x.Celular) == celular);
    return u is null ? null : VerUsuario(u);
});

app.MapGet("/api/Usuario/UsuarioUID/{uid}", (string uid) =>
{
    lock (db) return Results.Json(VerUsuario(UsuarioPorUid(uid)));
});

Post("Usuario/AtualizaTokenFirebase", (c, _) =>
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    u.PushNotificationID = c.S("PushNotificationID");
    u.TipoPlataformaID = c.S("TipoPlataformaID");
    Console.WriteLine($"TOKEN {u.UsuarioUID}: {u.PushNotificationID}");
    return true;
});

Post("Usuario/AtualizarFotoPerfil", (c, req) =>
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    if (string.IsNullOrWhiteSpace(c.S("FotoPerfiBase64"))) throw new Recusa("Nenhuma foto foi enviada.");
    return u.FotoPerfilURL = GuardarArquivo(req, c.S("FotoPerfilDescricao"), c.S("FotoPerfiBase64"));
});

Post("Usuario/PesquisaMedico", (c, _) =>
{
    var busca = c.S("Busca").Trim();
    bool Tem(string? s) => s?.Contains(busca, StringComparison.OrdinalIgnoreCase) == true;
    return busca == "" ? [] : db.Usuarios
        .Where(u => Tem(u.NomeCompleto) || Tem(u.Medico.Nome) || Tem(u.Medico.Crm) || Tem(NomeEspecialidade(u.Medico.EspecialidadeUID)))
        .Select(VerUsuario).ToList();
});

// ---- Documentos, clínica e médico ----

Post("Doc", (c, _) =>
{
    var u = UsuarioPorMedico(c.S("MedicoUID")) ?? throw new Recusa("Médico não encontrado.");
    var lista = c.E("ListaDocumentosAnexo");
    var docs = lista.ValueKind == JsonValueKind.Array ? lista.EnumerateArray().Select(Campos.De).ToList() : [];
    if (docs.Count == 0 || docs.Any(d => string.IsNullOrWhiteSpace(d.S("DocumentoBase64"))))
        throw new Recusa("Envie as imagens do documento.");
    foreach (var d in docs)
    {
        try { u.Documentos.Add((d.S("DocumentoNome"), Convert.FromBase64String(d.S("DocumentoBase64")))); }
        catch (FormatException) { throw new Recusa("O arquivo enviado não é válido."); }
    }
    u.StatusConta = 3;
    return true;
});

Post("Modalidade/Referral", (c, _) =>
    db.Usuarios.Where(u => u.ClinicaUID is not null && Igual(u.ClinicaUID, c.S("ClinicaUID"))).Select(VerUsuario).ToList());

Post("Medico/AtualizarDadosDoMedico", (c, _) =>
{
    var u = UsuarioPorMedico(c.S("MedicoUID"));
    if (u is null) return false;
    var esp = db.Especialidades.FirstOrDefault(e => Igual(e.EspecialidadeUID, c.S("EspecialidadeUID")))
        ?? throw new Recusa("Especialidade não encontrada.");
    if (c.S("NomeMedico").Trim() is { Length: > 0 } nome) u.Medico.Nome = nome;
    u.Medico.EspecialidadeUID = esp.EspecialidadeUID;
    u.Medico.Titulo = c.S("Titulo").Trim();
    u.Medico.LocalTrabalho = c.S("LocalTrabalho").Trim();
    return true;
});

Post("Medico/ObterQualificacoesDoMedico", (c, _) =>
{
    var m = (UsuarioPorMedico(c.S("MedicoUID")) ?? throw new Recusa("Médico não encontrado.")).Medico;
    return db.Qualificacoes.Where(q => q.MedicoUID == m.MedicoUID).ToList();
});

Post("Medico/NovaQualificacao", (c, _) =>
{
    var m = (UsuarioPorMedico(c.S("MedicoUID")) ?? throw new Recusa("Médico não encontrado.")).Medico;
    if (c.S("QualificacaoAcademica").Trim() == "") throw new Recusa("Informe a qualificação.");
    var q = new Qualificacao
    {
        QualificacaoAcademicaUID = NovoUid(), MedicoUID = m.MedicoUID, QualificacaoAcademica = c.S("QualificacaoAcademica").Trim(),
        LocalConclusao = c.S("LocalConclusao").Trim(), AnoConclusao = c.S("AnoConclusao").Trim()
    };
    db.Qualificacoes.Add(q);
    return q;
});

Post("Medico/AtualizarQualificacao", (c, _) =>
{
    var q = db.Qualificacoes.FirstOrDefault(q => Igual(q.QualificacaoAcademicaUID, c.S("QualificacaoAcademicaUID")) && Igual(q.MedicoUID, c.S("MedicoUID")));
    if (q is null) return false;
    q.QualificacaoAcademica = c.S("QualificacaoAcademica").Trim();
    q.LocalConclusao = c.S("LocalConclusao").Trim();
    q.AnoConclusao = c.S("AnoConclusao").Trim();
    return true;
});

Post("Medico/RemoverQualificacao", (c, _) =>
    db.Qualificacoes.RemoveAll(q => Igual(q.QualificacaoAcademicaUID, c.S("QualificacaoAcademicaUID"))) > 0);

// ---- Chat ----

Post("Chat/Canal", (c, _) =>
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    return db.Canais.Where(k => k.Participantes.Contains(u.UsuarioUID)).Select(k => VerCanal(k, u.UsuarioUID)).ToList();
});

Post("Chat/Canal/Novo", (c, _) =>
{
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    var destino = db.Usuarios.FirstOrDefault(d => Igual(d.UsuarioUID, c.S("DestinoUID")))
        ?? throw new Recusa("O contato escolhido não foi encontrado.");
    if (destino == u) throw new Recusa("Não é possível abrir uma conversa consigo mesmo.");
    var canal = db.Canais.FirstOrDefault(k => k.Participantes.Contains(u.UsuarioUID) && k.Participantes.Contains(destino.UsuarioUID));
    if (canal is null)
    {
        canal = new Canal
        {
            CanalUID = NovoUid(), FirebaseCanalUID = "canal-" + Guid.NewGuid().ToString("N"),
            Participantes = [u.UsuarioUID, destino.UsuarioUID], ClinicaUID = c.S("ClinicaUID"), TipoCanal = c.S("TipoCanal")
        };
        db.Canais.Add(canal);
    }
    return VerCanal(canal, u.UsuarioUID);
});

Post("Chat/Mensagem", (c, req) =>
{
    var canal = db.Canais.FirstOrDefault(k => Igual(k.CanalUID, c.S("CanalUID"))) ?? throw new Recusa("Conversa não encontrada.");
    var u = UsuarioPorUid(c.S("UsuarioUID"));
    if (!canal.Participantes.Contains(u.UsuarioUID)) throw new Recusa("Você não participa desta conversa.");
    var anexo = c.S("AnexoBase64");
    if (c.S("Mensagem").Trim() == "" && anexo.Trim() == "") throw new Recusa("A mensagem está vazia.");
    var m = new Mensagem
    {
        MensagemUID = NovoUid(), CanalUID = canal.CanalUID, UsuarioUID = u.UsuarioUID, DataCadastro = DateTimeOffset.Now,
        TipoMensagemID = byte.TryParse(c.S("TipoMensagemID"), out var t) ? t : (byte)1, Texto = c.S("Mensagem"),
        AnexoURL = anexo.Trim() == "" ? null : GuardarArquivo(req, c.S("AnexoNome"), anexo)
    };
    db.Mensagens.Add(m);
    return new { m.DataCadastro };
});

Post("Chat/Mensagem/-1", (c, _) =>
{
    var canal = db.Canais.FirstOrDefault(k => Igual(k.CanalUID, c.S("CanalUID"))) ?? throw new Recusa("Conversa não encontrada.");
    var texto = c.S("DataMensagem").Trim();
    var depois = DateTimeOffset.MinValue;
    if (texto != "" && !DateTimeOffset.TryParse(texto, System.Globalization.CultureInfo.InvariantCulture, out depois))
        throw new Recusa("Data das mensagens inválida.");
    return db.Mensagens.Where(m => m.CanalUID == canal.CanalUID && m.DataCadastro > depois).OrderBy(m => m.DataCadastro)
        .Select(m => new
        {
            m.MensagemUID, m.DataCadastro, m.UsuarioUID, NomeRemetente = UsuarioPorUid(m.UsuarioUID).Medico.Nome,
            m.TipoMensagemID, Mensagem = m.Texto, m.AnexoURL, m.CanalUID
        }).ToList();
});

app.Run();
return 0;

// ---- Dados em memória ----

class Recusa(string mensagem) : Exception(mensagem);

// The fields of a JSON object body, keys case-insensitive, values read as strings.
class Campos(Dictionary<string, JsonElement> campos)
{
    public static async Task<Campos> Ler(HttpRequest req)
    {
        try
        {
            using var doc = await JsonDocument.ParseAsync(req.Body);
            return De(doc.RootElement.Clone());
        }
        catch (JsonException) { throw new Recusa("Os dados enviados não são válidos."); }
    }

    public static Campos De(JsonElement e)
    {
        if (e.ValueKind != JsonValueKind.Object) throw new Recusa("Os dados enviados não são válidos.");
        var d = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in e.EnumerateObject()) d[p.Name] = p.Value;
        return new Campos(d);
    }

    public string S(string nome) => campos.TryGetValue(nome, out var v)
        ? v.ValueKind switch { JsonValueKind.String => v.GetString()!, JsonValueKind.Null => "", _ => v.GetRawText() }
        : "";

    public JsonElement E(string nome) => campos.GetValueOrDefault(nome);
}

class Banco
{
    public List<Especialidade> Especialidades { get; set; } = [];
    public List<Usuario> Usuarios { get; set; } = [];
    public List<Qualificacao> Qualificacoes { get; set; } = [];
    public List<Canal> Canais { get; set; } = [];
    public List<Mensagem> Mensagens { get; set; } = [];
    public Dictionary<string, (string Tipo, byte[] Dados)> Arquivos = [];
}

class Especialidade
{
    public string EspecialidadeUID { get; set; } = "";
    [JsonPropertyName("Especialidade")] public string Nome { get; set; } = "";
}

// Properties come from the seed; the public fields are server-side state the JSON reader skips.
class Usuario
{
    public string UsuarioUID { get; set; } = "";
    public string NomeCompleto { get; set; } = "";
    public string Email { get; set; } = "";
    public string Celular { get; set; } = "";
    public int StatusConta { get; set; }
    public string? FotoPerfilURL { get; set; }
    public string? ClinicaUID { get; set; }
    public string? Uf { get; set; }
    public Medico Medico { get; set; } = new();
    public string? Codigo, PushNotificationID, TipoPlataformaID;
    public List<(string Nome, byte[] Dados)> Documentos = [];
}

class Medico
{
    public string MedicoUID { get; set; } = "";
    public string Nome { get; set; } = "";
    public string Crm { get; set; } = "";
    public string Titulo { get; set; } = "";
    public string LocalTrabalho { get; set; } = "";
    public string? EspecialidadeUID { get; set; }
}

class Qualificacao
{
    public string QualificacaoAcademicaUID { get; set; } = "";
    public string QualificacaoAcademica { get; set; } = "";
    public string LocalConclusao { get; set; } = "";
    public string AnoConclusao { get; set; } = "";
    [JsonIgnore] public string MedicoUID { get; set; } = "";
}

class Canal
{
    public string CanalUID = "", FirebaseCanalUID = "", ClinicaUID = "", TipoCanal = "";
    public List<string> Participantes = [];
}

class Mensagem
{
    public string MensagemUID = "", CanalUID = "", UsuarioUID = "", Texto = "";
    public string? AnexoURL;
    public DateTimeOffset DataCadastro;
    public byte TipoMensagemID;
}
