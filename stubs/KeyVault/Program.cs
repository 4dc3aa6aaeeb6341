// A stand-in for Azure Key Vault: it answers GET /secrets/{name} as Key Vault does, from the Secrets
// section of its configuration, and 404 for a name it lacks. It asks for no sign-in.
var app = WebApplication.Create(args);

app.MapGet("/secrets/{name}", (string name, HttpRequest request) =>
    app.Configuration[$"Secrets:{name}"] is { } value
        ? Results.Json(new { value, id = $"https://{request.Host}/secrets/{name}/1" })
        : Results.NotFound());

app.Run();
