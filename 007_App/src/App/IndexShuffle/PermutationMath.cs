/*
 * Shuffles indices by a seeded affine map (g*index+o) mod count, with g and o drawn from a
 * scrambled seed; BuildPermutationTable inverts it, and MixHash folds several values into one
 * hash.
 */
using System.ComponentModel;

namespace App.IndexShuffle {
  [Description("~A17C0D2E/0ED2941F7844B166")]
  internal static class PermutationMath
  {
    /// <summary>Maps an index in [0,count) through a seeded affine permutation</summary>
    internal static int PermuteIndex(int index, int count, ulong seed)
    {
      if((uint)index>=(uint)count)throw new System.IO.InvalidDataException(App.Text.NumberText.FormatInt(30076));
      if(count<=1)return index;
      uint h =ScrambleSeed(seed);
      int g =(int)(h%(uint)count);
      // A zero step would send every index to o, and stepping g until it shares no factor with
      // count keeps the map one-to-one, e.g. count 10 turns g 4 into 7.
      if(g == 0)g = 1;
      while(GreatestCommonDivisor(g, count)!= 1){g = g+1;
      if(g == count)g = 1;}
      int o =(int)((h>>16)%(uint)count);
      // The long product keeps g*index from overflowing int.
      return (int)(((long)g*index+o)%count);
    }
    /// <summary>Full index map m[p]=orig for the given size and seed</summary>
    internal static int[] BuildPermutationTable(int count, ulong seed)
    {
      if(count<0)throw new System.IO.InvalidDataException(App.Text.NumberText.FormatInt(30077));
      int[]r =new int[count];
      // Builds the inverse: the slot PermuteIndex(i) receives i, and count 0 gives an empty array.
      for(int i =0;i<count;i++)r[PermuteIndex(i, count, seed)]= i;
      return r;
    }
    internal static ulong MixHash(ulong value, int first, int second, HashSalt salt, uint tag)
    {
      // Each input gets its own odd multiplier, the tag fills both halves, then xor-shift-multiply
      // rounds spread the bits.
      ulong f = value^(uint)first*11400714785074694791UL^(uint)second*14029467366897019727UL^(uint)(byte)salt*1609587929392839161UL^((ulong)tag<<32|tag),g = (f^f>>30)*13787848793156543929UL,h = (g^g>>27)*10723151780598845931UL;
      return h^h>>31;
    }
    internal static ulong HashSeed(ulong seed)
    {
      return MixHash(seed, 0, 0, default(HashSalt), 0x45585444u);
    }
    private static uint ScrambleSeed(ulong value)
    {
      value = value^value>>33;
      value = value*18397679294719823053UL;
      value = value^value>>33;
      value = value*14181476777654086739UL;
      value = value^value>>33;
      return (uint)(value^value>>32);
    }
    private static int GreatestCommonDivisor(int first, int second)
    {
      // Taking the absolute value in long keeps int.MinValue from overflowing.
      long current = first;
      if(current < 0)
        current = -current;
      int divisor = second;
      while(divisor!=0){int remainder=(int)(current%divisor);current = divisor;divisor = remainder;}
      return (int)current;
    }
  }
}
