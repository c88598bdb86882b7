// Stand-in for the game's server: a minimal ASP.NET Core app that answers GET /login as the menu expects.
// It keeps no accounts and does not check the secret; start it bound to 127.0.0.1 (see README.md).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class GameServer {
	public static WebApplication Create (string[] args) {
		WebApplication app = WebApplication.Create (args);
		app.MapGet ("/login", (HttpRequest request) => {
			string userId = request.Query ["user_id"], accessToken = request.Query ["access_token"];
			if (string.IsNullOrEmpty (userId) || string.IsNullOrEmpty (accessToken))
				return Results.Json (new { code = 1 });
			return Results.Json (new { code = 0, session = Guid.NewGuid ().ToString ("N"), user_id = userId });
		});
		return app;
	}

	public static void Main (string[] args) {
		Create (args).Run ();
	}
}
