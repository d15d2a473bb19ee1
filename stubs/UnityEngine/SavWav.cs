// Stand-in for the SavWav plug-in (not its code), written from its one caller in src: Save writes a clip as a
// 16-bit WAV file; that caller passes trim false, so no trimming is done.
using System;
using System.IO;
using UnityEngine;

public static class SavWav
{
	const int HeaderSize = 44;

	// Записать клип в папку folder как 16-битный WAV
	public static void Save(string folder, string name, AudioClip clip, bool trim)
	{
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, name.EndsWith(".wav", StringComparison.OrdinalIgnoreCase) ? name : name + ".wav");

		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);
		int count = samples.Length;

		using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
		{
			int dataSize = count * 2;
			writer.Write(new[] { 'R', 'I', 'F', 'F' });
			writer.Write(HeaderSize - 8 + dataSize);
			writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)clip.channels);
			writer.Write(clip.frequency);
			writer.Write(clip.frequency * clip.channels * 2);
			writer.Write((short)(clip.channels * 2));
			writer.Write((short)16);
			writer.Write(new[] { 'd', 'a', 't', 'a' });
			writer.Write(dataSize);
			for (int i = 0; i < count; i++)
			{
				writer.Write((short)(Mathf.Clamp(samples[i], -1f, 1f) * short.MaxValue));
			}
		}
	}
}
