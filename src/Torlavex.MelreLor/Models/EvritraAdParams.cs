/*
 * Fetch options for GetAds: a slot ID, and a requested ad count that defaults to 1.
 */
namespace Torlavex.MelreLor.Models
{
    public class EvritraAdParams
    {
        public string PosId { get; set; }
        public int Count { get; set; } = 1;
    }
}
