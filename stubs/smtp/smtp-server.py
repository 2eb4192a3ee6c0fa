# Stands in for the mail server that ComumService.EnviarEmail (EmailGateway) and the payables alert
# (AutorizacaoContasPagarRules, MailHelper) send through: Debian's aiosmtpd on localhost, offering STARTTLS with a
# self-signed certificate for localhost that this machine trusts (made on the first start, as root: the system's store
# with update-ca-certificates, Mono's with cert-sync), requiring TLS and the one login given, and keeping each message
# received as a file <n>.eml in the folder given, with a Received line telling how it came (ESMTPSA: TLS and login).
#   /usr/bin/python3 stubs/smtp/smtp-server.py <port> <folder> <user> <password>
# It prints one line once it listens and runs until it is stopped.
import os
import ssl
import subprocess
import sys
import threading
import time
from email.utils import formatdate

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

CERTIFICADO = "/usr/local/share/ca-certificates/galraro-smtp-localhost.crt"
CHAVE = "/etc/ssl/private/galraro-smtp-localhost.key"


def certificado():
    """The certificate for localhost and its key, made and trusted by the machine once."""
    if not (os.path.exists(CERTIFICADO) and os.path.exists(CHAVE)):
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650", "-subj", "/CN=localhost",
                        "-addext", "subjectAltName=DNS:localhost,IP:127.0.0.1", "-keyout", CHAVE, "-out", CERTIFICADO],
                       check=True, capture_output=True)
        subprocess.run(["update-ca-certificates"], check=True, capture_output=True)
        subprocess.run(["cert-sync", "/etc/ssl/certs/ca-certificates.crt"], check=True, capture_output=True)
    contexto = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
    contexto.load_cert_chain(CERTIFICADO, CHAVE)
    # Mono's System.Net.Mail starts TLS 1.0, whose handshake signs with MD5+SHA-1: OpenSSL allows it at level 0 only.
    contexto.minimum_version = ssl.TLSVersion.TLSv1
    contexto.set_ciphers("DEFAULT:@SECLEVEL=0")
    return contexto


class Caixa:
    def __init__(self, pasta):
        self.pasta = pasta
        self.trava = threading.Lock()

    async def handle_DATA(self, server, session, envelope):
        modo = "ESMTP" + ("S" if session.ssl else "") + ("A" if session.authenticated else "")
        recebido = (f"Received: from {session.host_name} ({session.peer[0]}) by localhost with {modo}\r\n"
                    f"\tfor {', '.join(envelope.rcpt_tos)}; {formatdate(localtime=True)}\r\n").encode()
        with self.trava:
            numero = len([n for n in os.listdir(self.pasta) if n.endswith(".eml")]) + 1
            caminho = os.path.join(self.pasta, f"{numero}.eml")
            with open(caminho + ".tmp", "wb") as arquivo:
                arquivo.write(recebido + envelope.original_content)
            os.rename(caminho + ".tmp", caminho)
        return "250 OK"


def autenticador(usuario, senha):
    def autenticar(server, session, envelope, mecanismo, dados):
        return AuthResult(success=isinstance(dados, LoginPassword)
                          and dados.login.decode() == usuario and dados.password.decode() == senha)
    return autenticar


def main():
    porta, pasta, usuario, senha = sys.argv[1:5]
    os.makedirs(pasta, exist_ok=True)
    controlador = Controller(Caixa(pasta), hostname="localhost", port=int(porta), tls_context=certificado(),
                             require_starttls=True, auth_required=True, authenticator=autenticador(usuario, senha))
    controlador.start()
    print(f"SMTP on localhost:{porta}, mail in {pasta}", flush=True)
    try:
        while True:
            time.sleep(3600)
    except KeyboardInterrupt:
        controlador.stop()


if __name__ == "__main__":
    main()
