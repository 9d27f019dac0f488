# Stand-in for MaxMind's download server: serves a GeoLite2-City tar.gz built from networks.json.
# Usage: python3 server.py PORT LICENSE_KEY (port 0 picks a free one; the first line printed is the port)
import datetime, io, os, subprocess, sys, tarfile, tempfile
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

here = os.path.dirname(os.path.abspath(__file__))
port, license_key = int(sys.argv[1]), sys.argv[2]

with tempfile.TemporaryDirectory() as tmp:
    mmdb = os.path.join(tmp, "GeoLite2-City.mmdb")
    subprocess.run(["perl", os.path.join(here, "build-mmdb.pl"), os.path.join(here, "networks.json"), mmdb], check=True)
    archive = io.BytesIO()
    with tarfile.open(fileobj=archive, mode="w:gz") as tar:
        tar.add(mmdb, f"GeoLite2-City_{datetime.date.today():%Y%m%d}/GeoLite2-City.mmdb")
    body = archive.getvalue()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        query = parse_qs(url.query)
        if url.path != "/geoip/databases/GeoLite2-City/download" or query.get("suffix") != ["tar.gz"]:
            self.send_error(404)
        elif query.get("license_key") != [license_key]:
            self.send_error(401)
        else:
            self.send_response(200)
            self.send_header("Content-Type", "application/gzip")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)


server = HTTPServer(("127.0.0.1", port), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
