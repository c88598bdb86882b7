// Stand-in for the game's server: a minimal ASP.NET Core app that answers GET /login as the menu expects.
// It keeps no accounts and does not check the secret; start it bound to 127.0.0.1 (see README.md).
// It is reached as the HTTPS proxy: it answers the CONNECT, then serves TLS with a self-signed certificate for the
// host of Settings.GAME_SERVER, written to CertificateFile for the client to trust.
using System;
using System.Buffers;
using System.IO;
using System.IO.Pipelines;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

public static class GameServer {
	public static readonly string CertificateFile = Path.Combine (Path.GetTempPath (), "gameserver.pem");

	public static WebApplication Create (string[] args) {
		WebApplicationBuilder builder = WebApplication.CreateBuilder (args);
		X509Certificate2 certificate = Certificate (new Uri (Settings.GAME_SERVER).Host);
		builder.WebHost.ConfigureKestrel (kestrel => kestrel.ConfigureEndpointDefaults (listen => {
			listen.Use (next => async connection => {
				await Tunnel (connection.Transport);
				await next (connection);
			});
			listen.UseHttps (certificate);
		}));
		WebApplication app = builder.Build ();
		app.MapGet ("/login", (HttpRequest request) => {
			string userId = request.Query ["user_id"], accessToken = request.Query ["access_token"];
			if (string.IsNullOrEmpty (userId) || string.IsNullOrEmpty (accessToken))
				return Results.Json (new { code = 1 });
			return Results.Json (new { code = 0, session = Guid.NewGuid ().ToString ("N"), user_id = userId });
		});
		return app;
	}

	static X509Certificate2 Certificate (string host) {
		CertificateRequest request = new CertificateRequest ("CN=" + host, ECDsa.Create (), HashAlgorithmName.SHA256);
		SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder ();
		names.AddDnsName (host);
		request.CertificateExtensions.Add (names.Build ());
		X509Certificate2 certificate = request.CreateSelfSigned (DateTimeOffset.Now.AddDays (-1), DateTimeOffset.Now.AddYears (1));
		File.WriteAllText (CertificateFile, certificate.ExportCertificatePem ());
		return certificate;
	}

	// Reads the CONNECT request up to its blank line and answers it; the tunnel is this same connection.
	static async Task Tunnel (IDuplexPipe transport) {
		while (true) {
			ReadResult read = await transport.Input.ReadAsync ();
			SequenceReader<byte> reader = new SequenceReader<byte> (read.Buffer);
			if (reader.TryReadTo (out ReadOnlySequence<byte> _, "\r\n\r\n"u8)) {
				transport.Input.AdvanceTo (reader.Position);
				break;
			}
			transport.Input.AdvanceTo (read.Buffer.Start, read.Buffer.End);
			if (read.IsCompleted)
				return;
		}
		await transport.Output.WriteAsync ("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray ());
	}

	public static void Main (string[] args) {
		Create (args).Run ();
	}
}
