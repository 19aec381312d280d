using System;
using System.Linq;
using TorreVik.Eulear.Utilities;

// Third-octave gains (Hz, dB) as text, spread onto the FFT bins of a 16 kHz device with 8 bins.
var thirdOctaveGains = "(250, -3) (500, 0) (1000, 4.5) (2000, 10) (4000, 12.25)".ToPoints();
var fftBins = new FftBins(16000m, 8);
var binGains = fftBins.InterpolateToBins(thirdOctaveGains).ToList();
Console.WriteLine("Bin centres (Hz): " + fftBins.GetBinCentreFrequenciesHz().ToCommaString());
Console.WriteLine("Bin gains (dB):   " + binGains.ToCommaString(g => g.ToString("0.####")));

// Each gain as S7F4 fixed point, packed 12 bits each into the device's 20-bit words, then into bytes.
const int GainBits = 12;
const int WordBits = 20;
var gainType = FixedPointType.S7F4;
var packers = new VariableBitValuePackerFactory(false);
var packer = packers.GetPacker();
foreach (var gain in binGains)
{
    packer.AddValue((int) gainType.DecimalToFixedPointClipped(gain), GainBits);
}
var words = packer.GetPackedDataAsLongs(WordBits).ToList();
var bytes = WordRepacker.Word20BitToBytes.Pack(words).Select(b => (byte) b);
var hex = ByteHelper.BytesToString(bytes);
Console.WriteLine("20-bit words:     " + words.ToCommaString(w => "0x" + w.ToString("X5")));
Console.WriteLine("Bytes:            " + hex);

// Read the bytes back into the gains, as the device would hold them.
var readWords = WordRepacker.Word20BitToBytes.Unpack(ByteHelper.StringToBytes(hex).Select(b => (long) b));
var unpacker = packers.GetUnpacker(readWords, WordBits);
var readGains = binGains.Select(_ => gainType.FixedPointToDecimal(unpacker.RetrieveBitsAsValue(GainBits))).ToList();
Console.WriteLine("Gains read back:  " + readGains.ToCommaString(g => g.ToString("0.####")));
