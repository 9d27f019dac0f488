# Stand-in for the Valnotor API (not served here): answers POST /api/v1/User/ResendConfirmationMailWithStatus/{email}.
"""Usage: python3 valnotor_api.py PORT ADDRESS[=confirmed] ...

Each ADDRESS is a known user, unconfirmed unless followed by "=confirmed". Port 0 takes a free
port. The first line on stdout is the base URL to give as IdentityServer:ValnotorApiUrl.
"""
import json
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote

ROUTE = "/api/v1/User/ResendConfirmationMailWithStatus/"
ADDRESS = re.compile(r"^[^@\s/]+@[^@\s/]+\.[^@\s/]+$")

# e-mail address (lower case) -> confirmed
users = {}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if not self.path.startswith(ROUTE):
            return self.answer(404, {"message": "Not found"})
        email = unquote(self.path[len(ROUTE):])
        if not ADDRESS.match(email):
            return self.answer(400, {"message": f"'{email}' is not a valid e-mail address"})
        confirmed = users.get(email.lower())
        if confirmed is None:
            return self.answer(200, {"success": False, "message": f"No user with the address {email}"})
        if confirmed:
            return self.answer(200, {"success": False, "message": f"The address {email} is already confirmed"})
        print(f"confirmation mail sent again to {email}", flush=True)
        self.answer(200, {"success": True, "message": f"The confirmation mail was sent to {email}"})

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    for arg in sys.argv[2:]:
        address, _, state = arg.partition("=")
        users[address.lower()] = state == "confirmed"
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print(f"http://127.0.0.1:{server.server_port}/api/v1/", flush=True)
    server.serve_forever()
