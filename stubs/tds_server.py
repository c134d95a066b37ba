"""Stand-in for SQL Server, which no package serves: a plain TDS 7.4 listener. It answers PRELOGIN
with encryption not supported, LOGIN7 with LOGINACK and DONE, and every SQL batch with DONE; it
checks no password, keeps no data and runs no SQL. Usage: tds_server.py PORT"""
import socketserver
import struct
import sys

DONE = b"\xfd" + struct.pack("<HHQ", 0, 0, 0)


def packet(payload):
    return struct.pack(">BBHHBB", 4, 1, 8 + len(payload), 0, 1, 0) + payload


def prelogin():
    version, encryption = bytes([15, 0, 0x07, 0xD0, 0, 0]), b"\x02"  # 2: ENCRYPT_NOT_SUP
    options = struct.pack(">BHH", 0, 11, len(version)) + struct.pack(">BHH", 1, 17, 1) + b"\xff"
    return options + version + encryption


def loginack():
    name = "TDS stand-in".encode("utf-16-le")
    body = b"\x01" + bytes([0x74, 0, 0, 4]) + bytes([len(name) // 2]) + name + bytes([15, 0, 0, 0])
    return b"\xad" + struct.pack("<H", len(body)) + body + DONE


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        kind, data = None, b""
        while True:
            header = self.read(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            data += self.read(length - 8) or b""
            if status & 1:
                return kind, data

    def read(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def handle(self):
        while True:
            kind, _ = self.read_message()
            if kind is None:
                return
            answer = {0x12: prelogin, 0x10: loginack}.get(kind, lambda: DONE)()
            self.request.sendall(packet(answer))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    Server(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
