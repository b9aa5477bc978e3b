/*
 * Generic outcome carrier holding a success flag, a message and an untyped payload.
 */
namespace Dortanex.Helpers
{
    public class Result
    {
        public bool IsOk { get; set; }
        public string Message { get; set; }
        public object Content { get; set; }
    }
}
