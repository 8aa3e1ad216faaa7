/*
 * Converts between raw WAV file bytes and Unity AudioClips. ByteArrayToAudioClip reads format
 * fields at fixed header offsets, finds the data chunk, turns 16-bit integer samples into floats
 * near the range -1 to 1 and builds a clip from them. AudioClipToByteArray goes the other way: it
 * writes a 44-byte PCM header followed by 16-bit samples taken from any clip's float data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OpenWavParser {
  
    /// <summary>
    /// Header fields are read at their standard WAV offsets: the fmt chunk size at 16, the format
    /// code at 20, channels at 22, sample rate at 24 and bits per sample at 34.
    /// </summary>
    public static AudioClip ByteArrayToAudioClip( byte[] wavFile, string name="", bool stream=false ) {
            int subchunkSize = BitConverter.ToInt32( wavFile, 16 );
            int audioFormat = BitConverter.ToInt16( wavFile, 20 ); 
 
            int channels= BitConverter.ToInt16( wavFile, 22 );
            int sampleRate = BitConverter.ToInt32( wavFile, 24 );

            int bitsPerSample = BitConverter.ToInt16( wavFile, 34 );

            // The fmt payload starts at byte 20, so 20 + subchunkSize is where the next chunk
            // begins. Scanning from there skips any extra chunks until the data marker, and pos
            // then points just past that marker.
            int pos = 20 + subchunkSize;
            for( int i  = pos ; i < wavFile.Length; i++) {
                    if( wavFile[ i  ] == 'd' &&  wavFile[ i + 1 ] == 'a' &&  wavFile[ i + 2 ] == 't' &&  wavFile[ i + 3 ] == 'a') {
                        pos = i + 4;
                        break;
                    }
            }
            // The four bytes after the marker hold the data size in bytes, and the sample data
            // follows them.
            int remaining = BitConverter.ToInt32( wavFile, pos );
            pos += 4;

            int bytesPerSample = bitsPerSample / 8;
            // This counts samples across all channels. For example, 4000 data bytes at 16 bits
            // give 2000 samples, and with 2 channels the clip below gets 2000 / 2 = 1000 frames.
            int sampleCount = remaining / bytesPerSample;

            // Format code 1 is uncompressed PCM. Any other code logs an error and returns null.
            if( audioFormat == 1 ) {
                        float[] samples = new  float[ sampleCount ];
                        for( int i = 0; i < sampleCount; i ++ ) {
                                int sampleStartIdx = pos + ( i * bytesPerSample );
                                short spl16bit = BitConverter.ToInt16( wavFile, sampleStartIdx );
                                // Dividing by 32768 maps -32768..32767 onto the range from -1.0 to
                                // just under 1.0, the float range AudioClip data uses.
                                float audioFloatValue = ( (float)spl16bit ) / 32768.0f;
                                samples[ i ] = audioFloatValue;
                        }
                        AudioClip audioClip = AudioClip.Create( name, sampleCount / channels, channels, sampleRate, stream );
                        audioClip.SetData( samples, 0 );
                        return audioClip;
            } else {
                        Debug.LogError( "[OpenWavParser.ByteArrayToAudioClip] Compressed wav format not supported." );
                        return null;
            } 
    }

    public static byte[] AudioClipToByteArray( AudioClip clip ) {

                // GetData fills the buffer with every channel interleaved, so it needs samples
                // times channels values.
                int sampleCount = clip.samples * clip.channels;
                float[] samples = new float[ sampleCount ];
                clip.GetData( samples, 0 );

                List<byte>wavFile = new List<byte>();

                wavFile.AddRange( new byte[]{ 82, 73, 70, 70 } ); // "RIFF"

                // The header is 44 bytes, and the RIFF size leaves out its first 8. For example,
                // one second of mono at 44100 Hz gives 88200 data bytes and a RIFF size of 88236.
                wavFile.AddRange( BitConverter.GetBytes(  ( samples.Length )* 2 + 44 - 8 ) ); // RIFF chunk size
                wavFile.AddRange( new byte[]{ 87, 65, 86, 69} ); //"WAVE"
                wavFile.AddRange( new byte[]{ 102, 109, 116, 32} ); // "fmt "

                wavFile.AddRange( BitConverter.GetBytes( 16 ) ); // "chunk size u 32"
                wavFile.AddRange( BitConverter.GetBytes( (ushort)1 ) ); //"audio format u 16"
                wavFile.AddRange( BitConverter.GetBytes( (ushort)clip.channels ) ); // number of channels u16
                wavFile.AddRange( BitConverter.GetBytes( clip.frequency ) ); // recordag at samples/s, sample rate     u32

                wavFile.AddRange( BitConverter.GetBytes( clip.frequency * clip.channels * 2 ) ); // 2 - 16bit              u32  = byte rate 

                wavFile.AddRange( BitConverter.GetBytes( (ushort)( clip.channels  *2 ) ) ); // block  align      u16 
                wavFile.AddRange( BitConverter.GetBytes( (ushort)16 ) ); //  bit per sample      
                wavFile.AddRange( new byte[]{ 100, 97, 116, 97}  ); //"data" string  
                wavFile.AddRange( BitConverter.GetBytes( samples.Length * 2 ) ); //"audio data size"
                for( int i = 0; i < samples.Length; i ++ ) {
                    // Each float is scaled back up by 32768 and stored as two bytes, matching the
                    // 16 bits per sample declared in the header.
                    short value = (short) (  samples[ i ] * 32768 );
                    wavFile.AddRange( BitConverter.GetBytes( value ) ); 
                }
                return wavFile.ToArray();

    }




}
