"""Stand-in for CouchDB, which no package serves: HEAD /{database} answers 200 when the Basic
credentials are USER:PASSWORD and the database is one of DATABASES, 401 on other credentials and
404 for another database. Usage: couchdb_server.py PORT USER PASSWORD DATABASE..."""
import base64
import http.server
import sys

port, user, password, databases = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4:]
expected = "Basic " + base64.b64encode(f"{user}:{password}".encode()).decode()


class Handler(http.server.BaseHTTPRequestHandler):
    def do_HEAD(self):
        if self.headers.get("Authorization") != expected:
            self.send_response(401)
        elif self.path.strip("/") not in databases:
            self.send_response(404)
        else:
            self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()


http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
