using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvmeVia;

// Converts between byte arrays and Base32Custom strings
public static class Base32Custom {
  // Base32Custom character set
  private static char[] Alphabet = "ABCDEFGHIJKMNPQRSTUVWXYZ23456789".ToCharArray();
  // Termination character
  private static char PaddingChar = '=';
  // Dictionaries which maps index to character
  // and character to index
  private static Dictionary<int, char> BuildIndexToChar()
  {
    var map = new Dictionary<int, char>(Alphabet.Length);
    for (var index = 0; index < Alphabet.Length; ++index) {
      map.Add(index, Alphabet[index]);
    }
    return map;
  }
  private static Dictionary<int, char> IndexToChar = BuildIndexToChar();
  private static Dictionary<char, int> BuildCharToIndex()
  {
    var map = new Dictionary<char, int>(Alphabet.Length);
    for (var index = 0; index < Alphabet.Length; ++index) {
      map.Add(Alphabet[index], index);
    }
    return map;
  }
  private static Dictionary<char, int> CharToIndex = BuildCharToIndex();

  // Converts byte array to Base32Custom string
  public static string ToBase32CustomString(byte[] value)
  {
    if (value == null) {
      throw new ArgumentNullException("value");
    }
    var builder = new StringBuilder();
    using (var stream = new MemoryStream(value)) {
      var block = new byte[5];
      while (stream.Position < stream.Length) {
        int count;
        if (stream.Position <= stream.Length - 5) {
          count = 5;
          stream.Read(block, 0, 5);
        } else {
          count = Convert.ToInt32(stream.Length - stream.Position);
          stream.Read(block, 0, count);
        }
        var padding = false;
        for (var charIndex = 0; charIndex < 8; ++charIndex) {
          if (padding) {
            builder.Append(PaddingChar);
          } else {
            var byteIndex = charIndex * 5 / 8;
            var startBit = charIndex * 5 % 8;
            var endBit = (charIndex + 1) * 5 % 8;
            int charValue;
            if (endBit > startBit) {
              charValue = (block[byteIndex] >> 8 - endBit) & 0x1F;
            } else {
              charValue = ((block[byteIndex] & (0xFF >> startBit)) << endBit);
              if (byteIndex + 1 < count) {
                charValue |= block[byteIndex + 1] >> 8 - endBit;
              } else {
                padding = true;
              }
            }
            builder.Append(IndexToChar[charValue]);
          }
        }
      }
    }
    return builder.ToString();
  }
  // Converts Base32Custom string to a byte array
  public static byte[] FromBase32CustomString(string value)
  {
    if (value == null) {
      throw new ArgumentNullException("value");
    }
    var values = new List<byte>(value.Length);
    try {
      for (var i = 0; i < value.Length; ++i) {
        if (value[i] != PaddingChar) {
          values.Add(Convert.ToByte(CharToIndex[value[i]]));
        } else {
          var position = i % 8;
          if (position == 1 || position == 3 || position == 6) {
            throw new FormatException("Value has invalid number of characters.");
          } else {
            break;
          }
        }
      }
    } catch (KeyNotFoundException ex) {
      throw new FormatException("Value has invalid characters.", ex);
    }
    var remainder = values.Count % 8;
    if (remainder == 1 || remainder == 3 || remainder == 6) {
      throw new FormatException("Value has invalid number of characters.");
    }
    byte[] result = new byte[values.Count * 5 / 8];
    for (var i = 0; i < values.Count; ++i) {
      var byteIndex = i * 5 / 8;
      var startBit = i * 5 % 8;
      var endBit = (i + 1) * 5 % 8;
      var shift = 8 - endBit;
      if (startBit < endBit) {
        result[byteIndex] |= Convert.ToByte(values[i] << shift);
      } else {
        result[byteIndex] |= Convert.ToByte(values[i] >> endBit);
        if (byteIndex + 1 < result.Length) {
          result[byteIndex + 1] |= Convert.ToByte((values[i] << shift) & 0xFF);
        }
      }
    }
    return result;
  }
}
