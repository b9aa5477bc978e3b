/*
 * Keeps app-wide state in public static fields: the logged-in user, the current clinic, contacts,
 * specialities and channels. The data services read these fields directly to build requests, for
 * example ClinicaUID and Usuario.Medico.MedicoUID. Nothing here synchronizes access or guards
 * against null, so a field must be assigned before any service that reads it runs. Two setters
 * fill Clinica and Especialidades with fixed, hard-coded data, and a constant clinic ID is kept
 * alongside them.
 */
using Dortanex.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dortanex.Helpers
{
    /// <summary>
    /// Being static, this state lives for the whole process and is shared by every page and service
    /// that touches it.
    /// </summary>
    public static class Singletons
    {
        /// <summary>
        /// MedicosService.ObterQualificacoes reads this outside its try block, so a null Usuario or
        /// Medico there throws to the caller.
        /// </summary>
        public static Usuario Usuario;
        /// <summary>
        /// ClinicaService.ObterRadiologistas and EspecialidadeService.ObterEspecialidadesPorClinica
        /// read this inside their try blocks, so while it is null those calls return empty lists
        /// instead of throwing. SetClinicaData is one way to fill it.
        /// </summary>
        public static Clinica Clinica;
        /// <summary>
        /// Starts null; nothing in this class assigns it.
        /// </summary>
        public static List<Usuario> Contatos;
        /// <summary>
        /// SetEspecialidadesData fills this field. Because it is public and writable, any other
        /// code may also replace the list.
        /// </summary>
        public static List<Especialidade> Especialidades;
        /// <summary>
        /// Starts null; nothing in this class assigns it. It is separate from
        /// Clinica.Especialidades, which SetClinicaData fills as an array, so the two can hold
        /// different sets.
        /// </summary>
        public static List<Especialidade> EspecialidadesDaClinica;

        /// <summary>
        /// An ObservableCollection raises change notifications on Add and Remove, so bound UI
        /// refreshes. Reassigning the field itself raises none, so bindings holding the old
        /// collection stay on it.
        /// </summary>
        public static ObservableCollection<Canal> Canais;

        /// <summary>
        /// Replaces Clinica with a new object on each call, so anything holding the previous
        /// Clinica keeps the old instance.
        /// </summary>
        public static void SetClinicaData()
        {
            // The five specialities reuse the UIDs and descriptions of entries in
            // SetEspecialidadesData but are separate instances, so match them by EspecialidadeUID
            // rather than by reference.
            var clinica = new Clinica()
            {
                ClinicaUID = "29fd4193-beea-4c0d-892e-934376ef20ca",
                Nome = "Clinica Modelo",
                Especialidades = new Especialidade[]
                {
                    new Especialidade { EspecialidadeUID = "f745ffef-eb75-4d37-9308-d23ef492ca0d", Descricao = "Abdome"  },
                    new Especialidade { EspecialidadeUID = "b94090a3-9851-421d-8aa2-cb6879421d87", Descricao = "Anestesiologia"  },
                    new Especialidade { EspecialidadeUID = "84207a8d-f274-48be-b643-e09a51d23ae4", Descricao = "Cabeça e Pescoço"  },
                    new Especialidade { EspecialidadeUID = "5676cca4-51aa-4a64-9f5c-6ce69051ebad", Descricao = "Cancerologia"  },
                    new Especialidade { EspecialidadeUID = "2aa1ce1c-cfc0-4bc8-b7e9-8fc43046187d", Descricao = "Neurorradiologia" }
                }
            };
            // The whole object, including its array, is built in the local first and then stored
            // in the shared field in one assignment.
            Clinica = clinica;
        }

        /// <summary>
        /// Overwrites Especialidades with a new list on each call, so any list handed out earlier
        /// is no longer the one stored here.
        /// </summary>
        public static void SetEspecialidadesData()
        {
            // The 60 entries run in alphabetical order of Descricao, ignoring case, and all UIDs
            // are lower-case. The digestive-surgery Descricao ends in a space, so text comparisons
            // on Descricao need trimming; Urologia and Urologista are separate entries with
            // distinct UIDs.
            Especialidades = new List<Especialidade>(){
                new Especialidade { EspecialidadeUID = "f745ffef-eb75-4d37-9308-d23ef492ca0d", Descricao = "Abdome"  },
                new Especialidade { EspecialidadeUID = "65296b04-dc64-4750-a6be-8e268612f13b", Descricao = "Alergia e Imunologia"  },
                new Especialidade { EspecialidadeUID = "b94090a3-9851-421d-8aa2-cb6879421d87", Descricao = "Anestesiologia"  },
                new Especialidade { EspecialidadeUID = "74e11a19-fda8-40da-93f5-47d2357534a1", Descricao = "Angiologia"  },
                new Especialidade { EspecialidadeUID = "84207a8d-f274-48be-b643-e09a51d23ae4", Descricao = "Cabeça e Pescoço"  },
                new Especialidade { EspecialidadeUID = "5676cca4-51aa-4a64-9f5c-6ce69051ebad", Descricao = "Cancerologia"  },
                new Especialidade { EspecialidadeUID = "a5924e1a-45de-4964-919b-7d785e906449", Descricao = "Cardiologia"  },
                new Especialidade { EspecialidadeUID = "ce288629-3b9b-43f0-9b39-526a381474b6", Descricao = "Cirurgia Cardiovascular"  },
                new Especialidade { EspecialidadeUID = "46135ac6-f525-4f31-bfbc-914b84a20326", Descricao = "Cirurgia da Mão"  },
                new Especialidade { EspecialidadeUID = "569b9626-7875-4482-ad6e-b278207950ca", Descricao = "Cirurgia de Cabeça e Pescoço"  },
                new Especialidade { EspecialidadeUID = "eecd93b0-fb1e-4a56-9607-a3610311bf29", Descricao = "Cirurgia do Aparelho Digestivo "  },
                new Especialidade { EspecialidadeUID = "1c67c702-6816-4fdd-8134-353b2fd30515", Descricao = "Cirurgia Geral"  },
                new Especialidade { EspecialidadeUID = "5fcc07be-f0b2-4555-aad1-9762967341c1", Descricao = "Cirurgia Pediátrica"  },
                new Especialidade { EspecialidadeUID = "856d1126-9899-4d3b-8e54-1626f80787d0", Descricao = "Cirurgia Plástica"  },
                new Especialidade { EspecialidadeUID = "443ffde3-52ac-4e90-aced-5c60d1b69410", Descricao = "Cirurgia Torácica"  },
                new Especialidade { EspecialidadeUID = "2963c769-81ff-41dc-8314-b9c7af2dc420", Descricao = "Cirurgia Vascular"  },
                new Especialidade { EspecialidadeUID = "4221a719-8671-48c7-ba5d-3f316a0ba674", Descricao = "Clínica Médica"  },
                new Especialidade { EspecialidadeUID = "49d52746-fa37-4eb9-9611-730135b00892", Descricao = "Coloproctologia"  },
                new Especialidade { EspecialidadeUID = "809673f2-c468-405f-9346-15cf6aaf539c", Descricao = "Dermatologia"  },
                new Especialidade { EspecialidadeUID = "5430ac3c-e67b-4cd5-8b19-1f7d4b328a04", Descricao = "Endocrinologia e Metabologia"  },
                new Especialidade { EspecialidadeUID = "d5a4c0e8-cc0b-406b-9416-6327dd1bc406", Descricao = "Endoscopia"  },
                new Especialidade { EspecialidadeUID = "128080f2-7f32-41bd-ac9e-e6c564a6056e", Descricao = "Gastroenterologia"  },
                new Especialidade { EspecialidadeUID = "2e36ed17-cd81-4252-a01e-c0a6ca29dada", Descricao = "Genética Médica"  },
                new Especialidade { EspecialidadeUID = "3676b4c4-b2d6-4826-a1e1-431f188c548d", Descricao = "Geriatria"  },
                new Especialidade { EspecialidadeUID = "8e053e9e-b22c-46fb-84d3-5b11d4bb39b4", Descricao = "Ginecologia e Obstetrícia"  },
                new Especialidade { EspecialidadeUID = "1b16c5e1-4efd-4cb4-8240-b77975d89f63", Descricao = "Hematologia e Hemoterapia"  },
                new Especialidade { EspecialidadeUID = "f9371415-88cb-4be4-aad3-4a629825767a", Descricao = "Homeopatia"  },
                new Especialidade { EspecialidadeUID = "594972cb-141f-4a16-a701-199eeed0d4c2", Descricao = "Infectologia"  },
                new Especialidade { EspecialidadeUID = "ab968dd0-13d0-4008-8873-02161a2c5b3e", Descricao = "Mama"  },
                new Especialidade { EspecialidadeUID = "72c074dc-9201-4309-aafe-3b01a0278955", Descricao = "Mastologia"  },
                new Especialidade { EspecialidadeUID = "076fbfa6-c0e3-45a8-9a07-dc7e4fba3e5f", Descricao = "Medicina de Família e Comunidade"  },
                new Especialidade { EspecialidadeUID = "7b165b3b-d119-4ffb-9f83-fca75a98691b", Descricao = "Medicina de Tráfego"  },
                new Especialidade { EspecialidadeUID = "b1abe20a-4d8c-402b-a858-1cdb0a7736ae", Descricao = "Medicina do Trabalho"  },
                new Especialidade { EspecialidadeUID = "94b1332a-99a0-49e4-8f9b-785ecdce10f6", Descricao = "Medicina Esportiva"  },
                new Especialidade { EspecialidadeUID = "05c5e0b7-389a-4734-b27b-c8f4a334d2c1", Descricao = "Medicina Física e Reabilitação"  },
                new Especialidade { EspecialidadeUID = "7f7bd1a0-b6b1-47ee-bb45-fb8175823388", Descricao = "Medicina Intensiva"  },
                new Especialidade { EspecialidadeUID = "6c36dcb1-4cbc-403d-b7af-c4dc96756cbf", Descricao = "Medicina Legal e Perícia Médica"  },
                new Especialidade { EspecialidadeUID = "eefdca9f-d6ad-470c-9661-f363168c321c", Descricao = "Medicina Nuclear"  },
                new Especialidade { EspecialidadeUID = "9e1ccdb1-a3b3-453f-b5c7-13265addc3a9", Descricao = "Medicina Preventiva e Social"  },
                new Especialidade { EspecialidadeUID = "3f9a1833-f5ce-4d75-820b-b5f3aae77c62", Descricao = "Musculoesquelético"  },
                new Especialidade { EspecialidadeUID = "769d5fc4-dec0-47dd-b2aa-4b07f5f523c5", Descricao = "Nefrologia"  },
                new Especialidade { EspecialidadeUID = "5c9ed9bb-fcde-4fa4-8ee7-a18545b0c4ed", Descricao = "Neurocirurgia"  },
                new Especialidade { EspecialidadeUID = "72ee304f-17d8-46db-bb5c-83cf2ae962d4", Descricao = "Neurologia"  },
                new Especialidade { EspecialidadeUID = "2aa1ce1c-cfc0-4bc8-b7e9-8fc43046187d", Descricao = "Neurorradiologia"  },
                new Especialidade { EspecialidadeUID = "112317d5-c13f-4ae4-9fe4-959b202a164c", Descricao = "Nutrologia"  },
                new Especialidade { EspecialidadeUID = "98a784c1-d37a-498e-855e-33150b5a47ec", Descricao = "Oftalmologia"  },
                new Especialidade { EspecialidadeUID = "1170345f-4f8d-4718-914b-f436fdc797dd", Descricao = "Ortopedia e Traumatologia"  },
                new Especialidade { EspecialidadeUID = "be8ae7cd-3dd6-4c05-b7fa-28b6347fda02", Descricao = "Otorrinolaringologia"  },
                new Especialidade { EspecialidadeUID = "ae67098b-0e2b-4062-bcda-07e346477941", Descricao = "Patologia"  },
                new Especialidade { EspecialidadeUID = "ecb6fb00-70a4-49d6-a805-9c67b4410e62", Descricao = "Patologia Clínica/Medicina Laboratorial"  },
                new Especialidade { EspecialidadeUID = "0a96aa9f-a556-4b59-8ce3-d102ec13dcc9", Descricao = "Pediatria"  },
                new Especialidade { EspecialidadeUID = "d8253c22-9aec-4388-a7aa-65dd6047a6f6", Descricao = "Pneumologia"  },
                new Especialidade { EspecialidadeUID = "65f16f1d-184f-4d82-a62d-a3ff2c319a4f", Descricao = "Psiquiatria"  },
                new Especialidade { EspecialidadeUID = "f4174b07-f11b-4dc4-bc11-286b5b2b5de6", Descricao = "Radiologia e Diagnóstico por Imagem"  },
                new Especialidade { EspecialidadeUID = "eb2c3c1f-c424-465b-afff-9b647aaee0af", Descricao = "Radioterapia"  },
                new Especialidade { EspecialidadeUID = "d37dff1f-f156-41a8-9e1b-dccec7f9bf3a", Descricao = "Reumatologia"  },
                new Especialidade { EspecialidadeUID = "e07277a8-bf5b-4d51-9ed3-f15984da2d18", Descricao = "Tórax"  },
                new Especialidade { EspecialidadeUID = "0f3340ed-5c31-45aa-bfc4-ca3ab27e7554", Descricao = "Ultrassonografia"  },
                new Especialidade { EspecialidadeUID = "6198fc54-07c5-4a08-b489-0775a53305fb", Descricao = "Urologia"  },
                new Especialidade { EspecialidadeUID = "ac694ba2-55b8-4891-abfa-2bb6288eb715", Descricao = "Urologista"  }
            };
        }

        /// <summary>
        /// This has the same hexadecimal digits as the ClinicaUID set in SetClinicaData but in
        /// upper case. An ordinal string comparison between the two therefore fails; compare
        /// case-insensitively or parse both as Guid.
        /// </summary>
        internal static readonly string ClinicaID = "29FD4193-BEEA-4C0D-892E-934376EF20CA";
    }
}
