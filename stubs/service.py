"""Stand-in for the activation web service (http://SERVER/ektpservice/service.asmx).
It is a licence server, so it always refuses: every SOAP 1.1 ActivateClient call gets an
ActivateClientResponse whose result has IsSucess false. Listens on 127.0.0.1 port 80."""
import re
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

RESPONSE = """<?xml version="1.0" encoding="utf-8"?>
<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>
<ActivateClientResponse xmlns="http://tempuri.org/"><ActivateClientResult>
<result><IsSucess>false</IsSucess><Message>{}</Message></result>
</ActivateClientResult></ActivateClientResponse>
</soap:Body></soap:Envelope>"""


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        request = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        client = re.search(r"<ClientUniqueId>(.*?)</ClientUniqueId>", request)
        message = "Activation refused for client " + (client.group(1) if client else "unknown")
        body = RESPONSE.format(escape(message)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", 80), Handler).serve_forever()
