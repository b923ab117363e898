#!/usr/bin/env python3
# Stands in for the management server's ServerCommandService (ManagementServer/ServerCommandService.svc,
# a host server) on 127.0.0.1:<port>: answers the SOAP operations the plug-ins' ServerCommandService
# client calls (part 007's, through part 015's connections): Login, GetConfiguration,
# GetCustomSettingDataGlobal and SetCustomSettingDataGlobal. Custom settings go to
# <data>/CustomSettings/<id>.xml, the store the host SDK stand-in reads (VIDEOOS_DATA).
#   python3 servercommand.py <port> <data folder>     (port 0: any free port; the port is printed)
import datetime
import os
import sys
import uuid
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://videoos.net/2/XProtectCSServerCommand"
DC = "http://schemas.datacontract.org/2004/07/VideoOS.Common.Proxy.Server"
FOLDER = os.path.join(sys.argv[2], "CustomSettings")
TOKENS = set()


def params(body):
    """The operation's parameters by local name (the text of each element in the SOAP body)."""
    return {e.tag.split("}")[-1]: e.text or "" for e in ET.fromstring(body).iter()}


def result(operation, inner):
    return ('<%sResponse xmlns="%s"><%sResult xmlns:a="%s" xmlns:i="http://www.w3.org/2001/XMLSchema-instance">%s</%sResult></%sResponse>'
            % (operation, NS, operation, DC, inner, operation, operation))


def setting_file(p):
    return os.path.join(FOLDER, str(uuid.UUID(p["customSettingId"])) + ".xml")


def answer(operation, p):
    if operation == "Login":
        token = "TOKEN#" + uuid.uuid4().hex
        TOKENS.add(token)
        now = datetime.datetime.utcnow().strftime("%Y-%m-%dT%H:%M:%SZ")
        return result(operation, "<a:RegistrationTime>%s</a:RegistrationTime><a:TimeToLive><a:MicroSeconds>%d</a:MicroSeconds></a:TimeToLive><a:Token>%s</a:Token>"
                      % (now, 4 * 3600 * 1000000, token))
    if p.get("token") not in TOKENS:
        raise PermissionError("The token is not valid.")
    if operation == "GetConfiguration":
        return result(operation, "")
    if operation == "GetCustomSettingDataGlobal":
        f = setting_file(p)
        if not os.path.exists(f):
            return result(operation, '<a:CustomSettingData><a:CustomSettingDataXml i:nil="true"/></a:CustomSettingData>')
        with open(f, encoding="utf-8") as s:
            return result(operation, "<a:CustomSettingData><a:CustomSettingDataXml>%s</a:CustomSettingDataXml></a:CustomSettingData>" % escape(s.read()))
    if operation == "SetCustomSettingDataGlobal":
        os.makedirs(FOLDER, exist_ok=True)
        with open(setting_file(p), "w", encoding="utf-8") as s:
            s.write(p.get("CustomSettingDataXml", ""))
        return '<%sResponse xmlns="%s"><%sResult>Success</%sResult></%sResponse>' % ((operation, NS) + (operation,) * 3)
    raise NotImplementedError("Operation %s is not served here." % operation)


class ServerCommandService(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        operation = self.headers.get("SOAPAction", "").strip('"').split("/")[-1]
        try:
            status, inner = 200, answer(operation, params(body))
        except Exception as e:
            status, inner = 500, '<s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring></s:Fault>' % escape(str(e))
        reply = ('<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body>%s</s:Body></s:Envelope>' % inner).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, *args):
        pass


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), ServerCommandService)
print(server.server_address[1], flush=True)
server.serve_forever()
