// Stand-in for the maker's hidden pack handshake library (ldjdsga), which is not available.
// It makes a challenge from the character lists it is given and refuses every answer: the
// genuineness check of the pack stays in force, no answer is ever accepted.
using System;
using System.Collections.Generic;

namespace ldjdsga
{
    public static class ewoipeo
    {
        static readonly Random _random = new Random();

        /// <summary>Makes a challenge: characters drawn from both lists.</summary>
        public static byte[] sajfks(List<byte> first, List<byte> second)
        {
            var challenge = new byte[8];
            lock (_random)
            {
                for (int i = 0; i < challenge.Length; i++)
                {
                    var list = i % 2 == 0 ? first : second;
                    challenge[i] = list[_random.Next(list.Count)];
                }
            }
            return challenge;
        }

        /// <summary>Checks the pack's answer to the challenge; the stand-in accepts none.</summary>
        public static bool OhYEIRJE(byte[] answer)
        {
            return false;
        }
    }
}
