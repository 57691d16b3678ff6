"""Stand-in for the Software Lookup Service that SwlsClient calls: python3 swls.py PORT"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "catalog.json")) as f:
    CATALOG = json.load(f)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path != "/solutions/software":
            return self.send_error(404)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        number = query.get("ProductNumber", "")
        request = {"PID": query.get("pid"), "ProductNumber": number, "FriendlyName": query.get("FriendlyName"),
                   "LC": query.get("lc"), "CC": query.get("cc")}
        # The catalog's items for the query's product number, ignoring case, with the request's fields.
        items = [dict(item, **request) for item in CATALOG if item["ProductNumber"].lower() == number.lower()]
        body = json.dumps(items).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("localhost", int(sys.argv[1])), Handler)
print("listening", flush=True)
server.serve_forever()
