/*
 * Pairs a success flag with a message.
 */
namespace Shared.Models.Common
{
    public class SuccessMessageModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
