/*
 * Runs a TCP connection to a game server as coroutines: StartConnect opens the socket,
 * StartReceive reads framed packets and hands them to a callback, and StartSend drains packets
 * queued by SendPacket. Each frame is a two-byte little-endian length, a packet-type byte, a flags
 * byte and the payload, and the length covers the type and flags bytes plus the payload. On
 * receive, flag value 2 marks deflate compression and 1 marks a payload that passes through ms_r.
 * Heartbeats are answered here without reaching the callback, and a login reply sets the session
 * ID those answers carry.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using System.IO;
using ixtador.pb;
using ProtoBuf;
using ProtoBuf.Meta;
using ixtador;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ixtador
{
	public class Client {
		/// <summary>
		/// Filled by SendPacket and emptied in order by StartSend.
		/// </summary>
		private Queue<Packet> m_pendingSendQueue = new Queue<Packet>();
		private Socket m_socket;
		/// <summary>
		/// -1 means no session; a successful login reply sets it, and heartbeat replies send it
		/// back.
		/// </summary>
		private int m_sessionId;
		/// <summary>
		/// Serialized payloads longer than this many bytes are deflated before sending.
		/// </summary>
		public const int COMPRESS_THRESHOLD = 20;
		public static Action<string> ms_LogFunc = null;

		public Client() {
			m_sessionId = -1;
		}

		/// <summary>
		/// The default returns its input unchanged, so payloads routed through it pass as is until
		/// it is replaced.
		/// </summary>
		static public Func<byte[], byte[]> ms_r = (b) => b;

		static public void Log(string s) { 
			if (ms_LogFunc != null) { 
				ms_LogFunc(s);
			}
		}

		/// <summary>
		/// Shutdown and Close run only while connected, but the reference and session are reset
		/// either way.
		/// </summary>
		public void Close() {
			if (m_socket != null) {
				if (m_socket.Connected) {
					m_socket.Shutdown(SocketShutdown.Both);
					m_socket.Close();
				}
			}

			m_socket = null;
			m_sessionId = -1;
		}

		private void OnEndConnect(IAsyncResult ar) {
			try {
				m_socket.EndConnect(ar);
			} catch (SocketException e) {
				Log("Connect failed: " + e.Message);
			}
		}

		public bool CheckOk() {
			if (m_socket.Poll(1, SelectMode.SelectError)) {
				m_socket.Disconnect(false);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Nagle is disabled so small packets go out at once, and lingering is off so closing does
		/// not wait on unsent data. OnEndConnect only logs a failed connect, after which IsOk
		/// reports false.
		/// </summary>
		public IEnumerator StartConnect(string host, int port) {
			m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			m_socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
			m_socket.LingerState = new LingerOption(false, 0);

			IAsyncResult ar = m_socket.BeginConnect(host, port, OnEndConnect, null);

			while (!ar.IsCompleted) {
				yield return 0;
			}

			if (this.IsOk) {
				ms_LogFunc("My ip: " + m_socket.LocalEndPoint.ToString());
			}
		}

		
		
		/// <summary>
		/// Waits until StartConnect has created the socket, then loops forever with at most one
		/// receive and one packet per frame.
		/// </summary>
		public IEnumerator StartReceive(OnPacket callback) {
			MemoryStream ms = new MemoryStream(1024 * 512);
			BinaryReader br = new BinaryReader(ms);
			
			while(m_socket == null) {
				yield return 0;
			};

			byte[] buf = new byte[1024 * 512];

			while (true) {
				yield return 0;

				// Once the buffer grows past 512 KB, the unread tail moves into a fresh stream and
				// consumed bytes are dropped; 600000 bytes with position 599000 leaves a 1000-byte
				// stream.
				if (ms.Length > 1024 * 512) {
					MemoryStream newMs = new MemoryStream(1024 * 512);
					long unreadSize = ms.Length - ms.Position;
					if (unreadSize > 0) {
						byte[] unreadBuffer = new byte[unreadSize];
						ms.Read(unreadBuffer, 0, unreadBuffer.Length);
						newMs.Write(unreadBuffer, 0, (int)unreadSize);
						newMs.Position = 0;
					}
					ms = newMs;
					br = new BinaryReader(ms);
				}

				if (m_socket.Connected) {
					// A 1 µs read poll keeps the coroutine from blocking; a zero-byte receive
					// means the peer closed, so the socket is disconnected.
					if (m_socket.Poll(1, SelectMode.SelectRead)) {
						int len = m_socket.Receive(buf);
						if (len == 0) {
							m_socket.Disconnect(false);
						}
						// Appends at the end and restores the read position, so a partly read
						// frame keeps its place.
						long pos = ms.Position;
						ms.Seek(0, SeekOrigin.End);
						ms.Write(buf, 0, len);
						ms.Position = pos;
					}
				}

				// Four bytes is the smallest frame: the length plus the type and flags bytes.
				if (ms.Length - ms.Position >= 4) {
					long pos = ms.Position;
					int size = (int)br.ReadUInt16();
					if (size < 2) {
						m_socket.Disconnect(false);
						yield break;
					}
					// Incomplete frame: rewind to the length prefix and retry on a later frame
					// once more data has arrived.
					if (ms.Length - ms.Position < size) {
						ms.Position = pos;
						continue;
					}
					Packet.PacketTypeS2C type = (Packet.PacketTypeS2C)br.ReadByte();
					byte compresEnc = br.ReadByte();
					byte compress = (byte)(compresEnc & 2);
					byte enc = (byte)(compresEnc & 1);
					
					byte[] protobuf = new byte[size - 2];
					br.Read(protobuf, 0, protobuf.Length);

					// ms_r runs before inflating, so on receive the payload is decoded first and
					// decompressed second.
					if (enc != 0) {
						protobuf = ms_r(protobuf);
					}

					Stream stm = new MemoryStream(protobuf);
					if (compress != 0) {
						InflaterInputStream iis = new InflaterInputStream(stm);
						stm = iis;
					}

							bool dotCallback = false;
							Packet pak = Packet.Parse((int)type, stm);
							// Heartbeats get a reply with the current session ID and skip the
							// callback; a login reply sets m_sessionId to the returned ID on
							// success, else -1, and still reaches the callback.
							if (pak.m_packetType == (int)Packet.PacketTypeS2C.GS2C_HEART_BEAT) {
								Packet reply = Packet.BuildHeartBeat(m_sessionId);
								SendPacket(reply);
								dotCallback = true;
							} else if (pak.m_packetType == (int)Packet.PacketTypeS2C.LS2C_LOGIN) {
								LoginReturn login = pak.m_object as LoginReturn;
				                m_sessionId = (login.errCode == (int)ixtador.pb.LoginReturnRes.LoginSuccess) ? login.sessionID : -1;
							}

							if (!dotCallback) {
								callback(pak);
                            }
				}
			}
		}


		/// <summary>
		/// Loops forever, yielding only while the queue is empty, so every packet queued by the
		/// time it runs goes out in the same frame.
		/// </summary>
		public IEnumerator StartSend() {
			MemoryStream ms = new MemoryStream();
			while (true) {
				while (m_pendingSendQueue.Count == 0) {
					yield return 0;
				}

				Packet pak = m_pendingSendQueue.Dequeue();

						// The reused stream is truncated so each packet's bytes start at zero.
						ms.SetLength(0);
						bool compressed = false;

						Packet.m_serializer.Serialize(ms, pak.m_object);


						// A 50-byte payload is deflated and the header carries its compressed
						// length; 20 bytes or fewer are sent as is.
						if (ms.Length > COMPRESS_THRESHOLD) {
							MemoryStream compMs = new MemoryStream();
							DeflaterOutputStream dos = new DeflaterOutputStream(compMs);
							dos.Write (ms.GetBuffer(), 0, (int)ms.Length);
							dos.Finish();

							ms = compMs;
							
							compressed = true;
						}

						int size = (int)ms.Length + 2;
						byte[] sendbuf = new byte[size+2];
						// The length goes low byte first, the order BinaryReader.ReadUInt16 reads
						// on receive, and counts the type and flags bytes, so a 10-byte payload
						// gives 12.
						sendbuf[0] = (byte)(size & 0xff);
						sendbuf[1] = (byte)(size >> 8);
						sendbuf[2] = (byte)(pak.m_packetType);	// packettype
						sendbuf[3] = (byte)(compressed ?1 : 0);	// enc/compression

						byte[] protobuf = new byte[size - 2];
						ms.Position = 0;
						ms.Read(protobuf, 0, protobuf.Length);

						//enc pk
						if (pak.m_packetType != (int)Packet.PacketTypeC2S.C2LS_LOGIN &&
						    pak.m_packetType != (int)Packet.PacketTypeC2S.C2LS_LOGIN_DEVICE_ID &&
						    pak.m_packetType != (int)Packet.PacketTypeC2S.C2LS_LOGIN_PLATFORM_ID) {
							// Every packet type except the three login requests passes through
							// ms_r before being copied into the frame.
							protobuf = ms_r(protobuf);
						}

						Array.Copy(protobuf, 0, sendbuf, 4, protobuf.Length);

						m_socket.Send(sendbuf);
			}
		}
		
		public void SendPacket(Packet pak) {
			m_pendingSendQueue.Enqueue(pak);
		}
		
		public bool IsOk {
			get { return m_socket.Connected; }
		}

		public void Tick() {
		}

        public delegate void OnPacket(Packet pak);
    }
}
